/*
 * Pastes a CellInfoRange clipboard snapshot into the sheet in a fixed order: filter bar, column
 * settings and column header, column footer, row settings and row header, sheet corner, body
 * alternating styles, the body cells, and finally conditional formats, data validations and the
 * sheet default style. The ClipboardPasteOptions value chooses which aspects are written, and
 * wholeRows/wholeColumns decide whether axis-wide and header-wide settings come along. All writes
 * run inside workbook batching and suppressed range updates, which finally blocks close. The body
 * pass switches the formula engine to invariant culture and restores it afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// A row or col of -1 means a whole-column or whole-row paste: indexing starts at 0 and the
        /// count comes from the data model. A rowCount or colCount of -1 means "through the last
        /// view row or column". value must be exactly a CellInfoRange; otherwise the call returns
        /// with no effect. tableViews marks header-row cells that receive formatted values.
        /// preserveFormatting and preserveFormulas mostly protect worksheet-backed or
        /// SubDefaultSheetDataModel models. keepLocked stops the unlocking of pasted styles, and
        /// skipClear or clearSpans control the up-front span clearing.
        /// </summary>
        internal void PasteCellInfoRange(int row, int col, int rowCount, int colCount, object value, ClipboardPasteOptions option,
        bool wholeRows, bool wholeColumns, bool isRowHeader, bool isColumnHeader, bool includeFilterBar, Dictionary<string, ITableRange> tableRangeList, List<TableView> tableViews,
        bool clearSpans = true, bool preserveFormulas = false,
        bool preserveFormatting = false, bool keepLocked = false, bool skipClear = false)
        {
            // Both flags are false and nothing in this method reassigns them. Every loop condition
            // of the form "canAddX || bound" therefore reduces to the bound, and the body never
            // grows RowCount or ColumnCount through these paths.
            bool canAddRows = false;
            bool canAddColumns = false;
            // The header flags are true. When the clipboard carries more header rows than the
            // target column header or footer, the target's row count grows on demand, and the row
            // header's column count grows the same way.
            bool canAddHeaderRows = true;
            bool canAddHeaderColumns = true;
            // The exact type comparison rejects subclasses as well as null. The method returns
            // before any argument validation, so a wrong payload never throws.
            if (value == null || value.GetType() != typeof(CellInfoRange))
            {
                return;
            }

            CellInfoRange range = (CellInfoRange)value;
            // -1 is accepted as "all rows". Any index at or beyond the model row count throws. For
            // example, with 100 model rows, row 100 throws and the message is formatted with 99 as
            // the largest valid index.
            if (row < -1 || dataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex2"), (dataModel.RowCount - 1).ToString()));
            }

            // This is the same rule for columns: -1 means all columns, and an index at or past the
            // model column count throws, with the message formatted from ColumnCount - 1.
            if (col < -1 || dataModel.ColumnCount <= col)
            {
                throw new ArgumentOutOfRangeException("column", col, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex4"), (dataModel.ColumnCount - 1).ToString()));
            }

            // -1 is a sentinel resolved after normalization to "rest of the sheet". Any other
            // negative count is rejected here, before batching starts.
            if (rowCount < -1)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }

            if (colCount < -1)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            // canUpdateSheetDataModel requires both the Undo behavior flag on the clipboard data
            // and an option other than All. Wherever it guards a raw SetValue next to a
            // SetFormula, those writes therefore happen only when undo data is replayed with
            // Formulas, Values, Formatting or AsLink, never during an All paste.
            bool canUpdateSheetDataModel = (range.ClipboardBehavior & ClipboardBehavior.Undo) == ClipboardBehavior.Undo && option != ClipboardPasteOptions.All;
            // top and left keep the caller's original row and col, which can be -1, after row and
            // col are normalized to 0 below. The conditional-format and data-validation passes in
            // the finally block use them to rebuild whole-axis ranges.
            int top = row;
            int left = col;
            // activeCellStyleInfo is created below and reused as the output buffer of every
            // GetCompositeInfo call in the header, footer, corner and body loops. Its contents are
            // meaningful only right after each call. pasteStyleInfo likewise holds only the style
            // currently being applied.
            StyleInfo activeCellStyleInfo = null;
            StyleInfo pasteStyleInfo = null;
            bool cultureChanged = false;
            // With an owning control, flattening depends on whether its LegacyBehaviors lacks the
            // Style flag. Without an owner, the workbook's style collection decides.
            // flattenStyleInRange affects how cleared columns and rows stay unlocked, how locking
            // is read in the body pass, and whether the final default-style copy runs.
            RalraNo spread = GetFirstOwner();
            bool flattenStyleInRange = spread != null ? (spread.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.Style : ((GrapeCity.Spreadsheet.Workbook)worksheet.Workbook).Styles.IsFlattenStyles;

            // The batching scope comes from the owning control's workbook when there is one,
            // otherwise from this sheet's workbook. This is the same source rule as for
            // flattenStyleInRange.
            GrapeCity.Spreadsheet.IWorkbookSet worksets = spread != null ? ((GrapeCity.Spreadsheet.WorkbookBase)spread.Workbook).WorkbookSet : ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).WorkbookSet;
            // TerminateBatching runs in the outer finally block, so the batch is closed even if an
            // exception escapes the try block.
            worksets.InitializeBatching();
            // The outer try exists only so that TerminateBatching runs. The inner try/finally
            // restores culture, ends suppressed range updates and reapplies conditional formats
            // and validations even when a section throws, for example the NotSupportedException
            // from the footer's array-formula checks.
            try
            {
            try
            {
                // Suppression keeps each of the many per-cell writes below from raising its own
                // range update. EndSuppressRangeUpdates in the finally block balances it, so this
                // call must stay inside the try.
                BeginSuppressRangeUpdates();
                // These type tests are taken once before any write. The preserveFormatting and
                // preserveFormulas checks throughout the method then compare against a fixed
                // picture of which models are worksheet-backed or SubDefaultSheetDataModel
                // instances.
                bool hasWorksheetDataModel = IsWorksheetDataModel;
                bool hasSubDefaultSheetDataModelColumnHeader = columnHeaderModel is SubDefaultSheetDataModel;
                bool hasSubDefaultSheetDataModelRowHeader = rowHeaderModel is SubDefaultSheetDataModel;
                // The footer section keys off wholeColumns. Footer cells are pasted only in a
                // whole-column paste, and footer-wide settings only when rows are whole as well.
                bool isColumnFooter = wholeColumns;
                // For each span model, implementing IRangeSupport decides how old spans are
                // removed. Without it, every pasted cell gets an explicit Remove before a new span
                // is added. With it, those per-cell removes are skipped, or in the body pass
                // limited to spans anchored at the cell.
                bool hasSpanModel = spanModel is IRangeSupport;
                bool hasColumnHeaderSpanModel = columnHeaderSpanModel is IRangeSupport;
                bool hasColumnFooterSpanModel = columnFooterSpanModel is IRangeSupport;
                bool hasRowHeaderSpanModel = rowHeaderSpanModel is IRangeSupport;
                // Old spans over the destination are cleared in one call, but only when formatting
                // is being pasted (All or Formatting) and none of skipClear, a false clearSpans or
                // preserveFormatting opts out. The spans the clipboard carries are then re-added
                // cell by cell.
                if (!skipClear && clearSpans && !preserveFormatting)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        ClearSpanRanges(range, row, col, rowCount, colCount, wholeColumns, wholeRows, isRowHeader, isColumnHeader);
                    }
                }

                // In a whole-column paste, row becomes 0 for indexing while top stays -1, and
                // rowCount is replaced by the full model row count, whatever the caller passed.
                // Example: a 50-row model gives row 0 and rowCount 50.
                if (row == -1)
                {
                    row = 0;
                    top = -1;

                    rowCount = dataModel.RowCount;
                }

                // "To the end" uses the view RowCount, unlike the model count used just above.
                // Example: row 10 on a 100-row sheet gives rowCount 90.
                if (rowCount == -1)
                {
                    rowCount = RowCount - row;
                }

                // This mirrors the row case: col becomes 0, left keeps -1, and colCount is forced
                // to the data model's column count.
                if (col == -1)
                {
                    col = 0;
                    left = -1;

                    colCount = dataModel.ColumnCount;
                }

                // A colCount of -1 covers the remaining view columns. Example: col 3 on a
                // 20-column sheet gives colCount 17.
                if (colCount == -1)
                {
                    colCount = ColumnCount - col;
                }

                // A fresh buffer is created inside the try, so the first GetCompositeInfo call
                // below always writes into a non-null target.
                activeCellStyleInfo = new StyleInfo();
                // The body pass fills editor from the worksheet style format and hands it to
                // SetValueWithEditor. It stays null when the style model is not a worksheet style
                // model, or for a group style model without a target.
                IEditor editor = null;
                // For a full (All) whole-column paste, the column header gains rows if the
                // clipboard had more. It is never shrunk here; shrinking happens only in the
                // header-wide block further down.
                if (wholeColumns && option == ClipboardPasteOptions.All && ColumnHeader.RowCount < range.ColumnHeader.RowCount)
                {
                    ColumnHeader.RowCount = range.ColumnHeader.RowCount;
                }

                // This mirrors the case above for whole-row pastes: the row header's column count
                // rises to the clipboard's when it is smaller.
                if (wholeRows && option == ClipboardPasteOptions.All && RowHeader.ColumnCount < range.RowHeader.ColumnCount)
                {
                    RowHeader.ColumnCount = range.RowHeader.ColumnCount;
                }

                // The footer is grown only when the clipboard has a footer at all.
                // range.ColumnFooter can be null, unlike the headers read above.
                if (isColumnFooter && option == ClipboardPasteOptions.All && range.ColumnFooter != null && ColumnFooter.RowCount < range.ColumnFooter.RowCount)
                {
                    ColumnFooter.RowCount = range.ColumnFooter.RowCount;
                }

                // Filter bar styles are copied only when the caller asks for them and formatting
                // is part of the paste. Row 0 of the clipboard's FilterBarSettings is spread
                // across the target columns starting at col.
                if (includeFilterBar && range.FilterBarSettings != null)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        // The loop stops at the end of the clipboard row, the sheet's last column
                        // or the pasted column count, whichever comes first. Example: col 3,
                        // colCount 2 and a 5-column clipboard give c = 3 and 4.
                        for (int c = col; c - col < range.FilterBarSettings.ColumnCount && (canAddColumns || c < ColumnCount && c < col + colCount); c++)
                        {
                            // Clipboard entries are indexed by view offset (c - col), while the
                            // filter bar style model is addressed by model column, which can
                            // differ from the view column.
                            int modelCol = GetModelColumnFromViewColumn(c);
                            CellInfo info = range.FilterBarSettings[0, c - col];
                            FilterBar.styleModel.SetDirectInfo(0, modelCol, info.Style);
                        }
                    }
                }

                // Column-axis settings (style, conditional formats, formula, tag, link) are
                // written only for whole-column pastes. Row index -1 addresses the whole column
                // rather than one cell.
                if (wholeColumns)
                {
                    if (range.ColumnSettings != null)
                    {
                        for (int c = col; c - col < range.ColumnSettings.ColumnCount && (canAddColumns || c < ColumnCount && c < col + colCount); c++)
                        {
                            // This cannot happen while canAddColumns is false. The guard that
                            // follows then always holds, because the loop condition already bounds
                            // c by ColumnCount.
                            if (canAddColumns && c >= ColumnCount)
                            {
                                ColumnCount = c + 1;
                            }

                            if (c < ColumnCount)
                            {
                                // A values-only paste skips columns whose column-level cell type
                                // reports Static or ReadOnly. No formula, tag or link is written
                                // for them either, because continue ends the iteration.
                                if (option == ClipboardPasteOptions.Values && (Columns[c].CellType is IStaticSupport && ((IStaticSupport)Columns[c].CellType).Static || Columns[c].CellType is IReadOnlySupport && ((IReadOnlySupport)Columns[c].CellType).ReadOnly))
                                {
                                    continue;
                                }

                                int modelColumn = GetModelColumnFromViewColumn(c);
                                // On a protected sheet, a column whose composite column-level
                                // style is locked is skipped entirely. The same skip rule applies
                                // to locked rows and cells in the later sections.
                                if (Protect && styleModel.GetCompositeInfo(-1, modelColumn, -1, null).Locked)
                                {
                                    continue;
                                }

                                // ColumnSettings is a one-row grid. A null entry means the source
                                // column had no column settings, which sends the target column
                                // down the clearing branch below.
                                CellInfo info = range.ColumnSettings[0, c - col];
                                if (info != null)
                                {
                                    // Partial clipboard data never replaces styles or conditional
                                    // formats. Only a full range does, and only when the option
                                    // includes formatting.
                                    if (!range.isPartial && (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting))
                                    {
                                        // preserveFormatting shields styles only when the data
                                        // model is worksheet-backed. With any other model the
                                        // column style is overwritten anyway.
                                        if (!(preserveFormatting && hasWorksheetDataModel))
                                        {
                                            pasteStyleInfo = info.Style;
                                            // Unless keepLocked is set, an explicit Locked=true in
                                            // the pasted style is reset. A target column that is
                                            // currently locked gets an explicit Locked=false,
                                            // creating a style object if the clipboard had none.
                                            if (!keepLocked)
                                            {
                                                if (pasteStyleInfo != null && pasteStyleInfo.IsLockedSet() && pasteStyleInfo.Locked)
                                                {
                                                    pasteStyleInfo.ResetLocked();
                                                }

                                                if (Columns[c].Locked)
                                                {
                                                    if (pasteStyleInfo == null)
                                                    {
                                                        pasteStyleInfo = new StyleInfo();
                                                    }

                                                    pasteStyleInfo.Locked = false;
                                                }
                                            }

                                            styleModel.SetDirectInfo(-1, modelColumn, pasteStyleInfo);
                                            // If the applied style still reads as locked on a
                                            // protected sheet, the column itself is unlocked.
                                            // Otherwise the body pass would skip this column's
                                            // cells as locked.
                                            if (!keepLocked && Protect && pasteStyleInfo != null && pasteStyleInfo.Locked)
                                            {
                                                Columns[c].Locked = false;
                                            }
                                        }

                                        // Apply the conditional formatting styles.
                                        if (styleModel is DefaultSheetStyleModel && info.ConditionalFormats != null && info.ConditionalFormats.Length > 0)
                                        {
                                            // Each clipboard conditional format is re-created on
                                            // the column with row -1, keeping its style, operator
                                            // and both conditions. Other style models, or an empty
                                            // list, fall through to clearing.
                                            for (int i = 0; i < info.ConditionalFormats.Length; i++)
                                            {
                                                ((DefaultSheetStyleModel)styleModel).SetConditionalFormat(-1, modelColumn, info.ConditionalFormats[i].Style, info.ConditionalFormats[i].ComparisonOperator, info.ConditionalFormats[i].FirstCondition, info.ConditionalFormats[i].LastCondition);
                                            }
                                        }
                                        else
                                        {
                                            // This clearing runs only for full ranges with a
                                            // formatting option, because it sits inside the same
                                            // !range.isPartial block as the style write.
                                            ClearConditionalFormats(-1, c);
                                        }
                                    }

                                    //verify this is a formula model
                                    if (dataModel is IExpressionSupport && (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas))
                                    {
                                        // The formula text is in the reference style it was copied
                                        // in, so the model's ReferenceStyle is switched to
                                        // range.ReferenceStyle for SetFormula and put back
                                        // afterwards. A ParseException stores the formula as plain
                                        // text instead.
                                        ReferenceStyle oldRefStyle = ((IExpressionSupport)dataModel).ReferenceStyle;
                                        ((IExpressionSupport)dataModel).ReferenceStyle = range.ReferenceStyle;
                                        try
                                        {
                                            ((IExpressionSupport)dataModel).SetFormula(-1, modelColumn, info.Formula);
                                        }
                                        catch (ParseException)
                                        {
                                            // users need to modify the formula to fit the current global setting
                                            SetText(-1, modelColumn, info.Formula);
                                        }

                                        ((IExpressionSupport)dataModel).ReferenceStyle = oldRefStyle;
                                    }

                                    // Column tags live on rowAxisModel2, keyed by model column.
                                    // They travel with formatting rather than with values.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        rowAxisModel2.SetTag(modelColumn, info.Tag);
                                    }

                                    // Paste-as-link: the target column receives a formula that
                                    // refers back to the source. GetLinkString builds it while the
                                    // model is in A1 style, and the model's original style is
                                    // restored at the end.
                                    if (dataModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        IExpressionSupport targetModel = (IExpressionSupport)dataModel;
                                        ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                        targetModel.ReferenceStyle = ReferenceStyle.A1;
        
                                        // If the link would point at this same column (LinkRow -1,
                                        // LinkColumn equal to modelColumn) during an undo replay,
                                        // the original formula is restored instead of a
                                        // self-reference. The value is restored only when there is
                                        // no formula and the model is not a WorksheetDataModel,
                                        // since option is AsLink here.
                                        if (canUpdateSheetDataModel && info.LinkColumn == modelColumn && info.LinkRow == -1)
                                        {
                                            targetModel.ReferenceStyle = range.ReferenceStyle;
                                            targetModel.SetFormula(-1, modelColumn, info.Formula);
                                            if (String.IsNullOrEmpty(info.Formula) &&
                                                (option == ClipboardPasteOptions.All || !(dataModel is WorksheetDataModel)))
                                                dataModel.SetValue(-1, modelColumn, info.Value);
                                            targetModel.ReferenceStyle = ReferenceStyle.A1;
                                        }
                                        else
                                        {
                                            targetModel.SetFormula(-1, modelColumn, info.GetLinkString());
                                        }

                                        targetModel.ReferenceStyle = oldStyle;
                                    }
                                }
                                else if (c < dataModel.ColumnCount)
                                {
                                    // A null column info inside the model's columns clears the
                                    // column's settings for each aspect selected by option.
                                    // Columns past the data model's column count are left
                                    // untouched.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!range.isPartial && !(preserveFormatting && hasWorksheetDataModel))
                                        {
                                            // With flattening on and a locked worksheet default
                                            // style (-1,-1), the cleared column receives an
                                            // explicit unlocked style instead of null. Otherwise
                                            // it gets null, which removes the direct column style.
                                            StyleInfo activeCellStyleInfoLocked = null;
                                            if (flattenStyleInRange)
                                            {
                                                var worksheetStyleModel = styleModel as WorksheetStyleModel;
                                                if (worksheetStyleModel != null)
                                                {
                                                    GrapeCity.Spreadsheet.StyleFormat styleFormat = worksheetStyleModel.GetStyleFormat(-1, -1);
                                                    GrapeCity.Spreadsheet.CellProtection protection = styleFormat.Protection;
                                                    if (protection.Locked)
                                                    {
                                                        activeCellStyleInfoLocked = new StyleInfo();
                                                        activeCellStyleInfoLocked.Locked = false;
                                                    }
                                                }
                                            }

                                            styleModel.SetDirectInfo(-1, modelColumn, activeCellStyleInfoLocked);
                                        }
                                    }

                                    // verify this is a formula model
                                    if (dataModel is IExpressionSupport)
                                    {
                                        // The column formula is cleared. The value is cleared too
                                        // only under canUpdateSheetDataModel, which already
                                        // excludes All. In practice that means a Formulas undo
                                        // replay on a data model that is not a WorksheetDataModel.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)dataModel).SetFormula(-1, modelColumn, null);
                                            if (canUpdateSheetDataModel && (option == ClipboardPasteOptions.All || !(dataModel is WorksheetDataModel)))
                                                dataModel.SetValue(-1, modelColumn, null);
                                        }
                                    }

                                    // Values are cleared unless formatting is being preserved on a
                                    // worksheet-backed model. This matches the guard on styles
                                    // above.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        if (!(preserveFormatting && hasWorksheetDataModel))
                                        {
                                            dataModel.SetValue(-1, modelColumn, null);
                                        }
                                    }

                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        rowAxisModel2.SetTag(modelColumn, null);
                                    }

                                    // Partial clipboard data leaves existing column conditional
                                    // formats alone. A full range clears them whatever the option
                                    // is.
                                    if (!range.isPartial)
                                        ClearConditionalFormats(-1, c);

                                    // An AsLink paste of an empty source column removes any column
                                    // formula. The value is cleared only for undo replays.
                                    if (dataModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)dataModel).SetFormula(-1, modelColumn, null);
                                        if (canUpdateSheetDataModel)
                                            dataModel.SetValue(-1, modelColumn, null);
                                    }
                                }
                            }
                        }
                    }

                    // Column header cells: clipboard header rows map onto header rows 0 upward,
                    // and columns start at col. Header rows may be added, but columns stop at the
                    // pasted range.
                    if (range.ColumnHeader != null)
                    {
                        // Example: a clipboard with 3 header rows on a target with 1 row raises
                        // the header's RowCount to 2, then to 3, as r reaches each new row.
                        for (int r = 0; r < range.ColumnHeader.RowCount && (canAddHeaderRows || r < columnHeaderModel.RowCount); r++)
                        {
                            if (canAddHeaderRows && r >= columnHeaderModel.RowCount)
                            {
                                columnHeaderModel.RowCount = r + 1;
                            }

                            // Column bounds match the body: the end of the clipboard header, the
                            // sheet's last column, or col + colCount.
                            for (int c = col; c - col < range.ColumnHeader.ColumnCount && (canAddColumns || c < ColumnCount && c < col + colCount); c++)
                            {
                                if (canAddColumns && c >= ColumnCount)
                                {
                                    ColumnCount = c + 1;
                                }

                                int modelCol = GetModelColumnFromViewColumn(c);
                                // The alternating-row index is r modulo AltRowCount; with 2
                                // alternating styles, header row 3 uses slot 1. A locked header
                                // cell on a protected sheet is skipped before anything is written.
                                columnHeaderStyleModel.GetCompositeInfo(r, modelCol, r % columnHeaderStyleModel.AltRowCount, activeCellStyleInfo);
                                if (activeCellStyleInfo.Locked && Protect) continue;

                                // A values-only paste also skips header cells whose composite cell
                                // type is static or read-only.
                                if (option == ClipboardPasteOptions.Values && (activeCellStyleInfo.CellType is IStaticSupport && ((IStaticSupport)activeCellStyleInfo.CellType).Static || activeCellStyleInfo.CellType is IReadOnlySupport && ((IReadOnlySupport)activeCellStyleInfo.CellType).ReadOnly))
                                {
                                    continue;
                                }

                                // Clipboard header cells are indexed by header row and view
                                // offset. A null entry sends the cell to the clearing branch,
                                // provided it lies inside the existing header.
                                CellInfo info = range.ColumnHeader[r, c - col];
                                if (info != null)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        // Styles are replaced only for full ranges.
                                        // preserveFormatting protects them only when the header
                                        // model is a SubDefaultSheetDataModel.
                                        if (!range.isPartial && !(preserveFormatting && hasSubDefaultSheetDataModelColumnHeader))
                                        {
                                            pasteStyleInfo = info.Style;
                                            // When the sheet's layout is marked dirty, the
                                            // clipboard style is copied and its CellType dropped,
                                            // so the header keeps its current cell type. The empty
                                            // catch swallows any failure and continues with
                                            // whatever pasteStyleInfo holds.
                                            if (isLayoutDirty && pasteStyleInfo != null)
                                            {
                                                try
                                                {
                                                    pasteStyleInfo = new StyleInfo(pasteStyleInfo);
                                                    pasteStyleInfo.CellType = null;
                                                }
                                                catch { }
                                            }

                                            // This is the same locking treatment as for columns.
                                            // Here the target counts as locked when either its
                                            // header row or its header column is locked.
                                            if (!keepLocked)
                                            {
                                                if (pasteStyleInfo != null && pasteStyleInfo.IsLockedSet() && pasteStyleInfo.Locked)
                                                {
                                                    pasteStyleInfo.ResetLocked();
                                                }

                                                if (ColumnHeader.Rows[r].Locked || ColumnHeader.Columns[c].Locked)
                                                {
                                                    if (pasteStyleInfo == null)
                                                    {
                                                        pasteStyleInfo = new StyleInfo();
                                                    }

                                                    pasteStyleInfo.Locked = false;
                                                }
                                            }

                                            columnHeaderStyleModel.SetDirectInfo(r, modelCol, pasteStyleInfo);
                                            // A pasted style that still reads as locked unlocks
                                            // the individual header cell on a protected sheet.
                                            if (!keepLocked && Protect && pasteStyleInfo != null && pasteStyleInfo.Locked)
                                            {
                                                ColumnHeader.Cells[r, c].Locked = false;
                                            }

                                            // Header style models that track parse formats also
                                            // receive the clipboard's format string and format
                                            // info for the cell.
                                            if (columnHeaderStyleModel is IParseFormatSupport)
                                            {
                                                IParseFormatSupport isupport = (IParseFormatSupport)columnHeaderStyleModel;
                                                isupport.SetParseFormat(r, modelCol, info.FormatString, info.FormatInfo);
                                            }
                                        }
                                    }

                                    // isSetValue records that the cell's content came from a
                                    // formula, which stops the value step from overwriting it with
                                    // the cached value. Only a non-empty formula on a
                                    // SubDefaultSheetDataModel header sets it.
                                    bool isSetValue = false;
                                    if (columnHeaderModel is IExpressionSupport)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            // preserveFormulas keeps existing header formulas only
                                            // when the header model is a SubDefaultSheetDataModel.
                                            // On other models it is ignored.
                                            if (!preserveFormulas || !hasSubDefaultSheetDataModelColumnHeader)
                                            {
                                                ReferenceStyle oldRefStyle = ((IExpressionSupport)columnHeaderModel).ReferenceStyle;
                                                ((IExpressionSupport)columnHeaderModel).ReferenceStyle = range.ColumnHeader.ReferenceStyle;
                                                try
                                                {
                                                    // SetFormula runs with the header's reference style
                                                    // temporarily switched. A ParseException falls back
                                                    // to storing the formula as the cell's text, and the
                                                    // style is restored after either outcome.
                                                    isSetValue = !String.IsNullOrEmpty(info.Formula) && columnHeaderModel is SubDefaultSheetDataModel;
                                                    ((IExpressionSupport)columnHeaderModel).SetFormula(r, modelCol, info.Formula);

                                                    // This is an undo replay with no formula. Since
                                                    // canUpdateSheetDataModel excludes All, the option
                                                    // here is Formulas, so the cached value is restored
                                                    // only for headers that are not
                                                    // SubDefaultSheetDataModel.
                                                    if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) && 
                                                        (option == ClipboardPasteOptions.All || !(columnHeaderModel is SubDefaultSheetDataModel)))
                                                        columnHeaderModel.SetValue(r, modelCol, info.Value);
                                                }
                                                catch (ParseException)
                                                {
                                                    // users need to modify the formula to fit the current global setting
                                                    ColumnHeader.Cells[r, c].Text = info.Formula;
                                                }

                                                ((IExpressionSupport)columnHeaderModel).ReferenceStyle = oldRefStyle;
                                            }
                                        }
                                    }

                                    // The whole values step sits in an empty catch, so a header
                                    // that rejects a value or formula is skipped silently and the
                                    // loop continues.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        try
                                        {
                                            if (!preserveFormulas || !hasSubDefaultSheetDataModelColumnHeader)
                                            {
                                                // During an undo replay of a values paste, a source
                                                // cell that held a formula gets its formula back on
                                                // a SubDefaultSheetDataModel header. The clipboard's
                                                // reference style is used, and isSetValue blocks the
                                                // value write that follows.
                                                if (canUpdateSheetDataModel && option == ClipboardPasteOptions.Values && !String.IsNullOrEmpty(info.Formula))
                                                {
                                                    var dm = columnHeaderModel;
                                                    SubDefaultSheetDataModel defaultDm = dm as SubDefaultSheetDataModel;
                                                    if (defaultDm != null)
                                                    {
                                                        ReferenceStyle refStyle = ((IExpressionSupport)defaultDm).ReferenceStyle;
                                                        ((IExpressionSupport)defaultDm).ReferenceStyle = range.ReferenceStyle;
                                                        try
                                                        {
                                                            isSetValue = true;
                                                            defaultDm.SetFormula(r, modelCol, info.Formula);
                                                        }
                                                        finally
                                                        {
                                                            ((IExpressionSupport)defaultDm).ReferenceStyle = refStyle;
                                                        }
                                                    }
                                                }

                                                // The value is written unless a formula already
                                                // supplied it or formatting is preserved. Under
                                                // preserveFormatting no header value changes at all.
                                                if (!isSetValue && !preserveFormatting)
                                                {
                                                    columnHeaderModel.SetValue(r, modelCol, info.Value);
                                                }
                                            }
                                        }
                                        catch { }
                                    }

                                    // Tags, notes and spans travel only with All. A span is added
                                    // at its anchor cell only when it differs from 1x1.
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        columnHeaderModel.SetTag(r, modelCol, info.Tag);
                                        columnHeaderModel.SetNote(r, modelCol, info.Note);
                                        if (!hasColumnHeaderSpanModel)
                                        {
                                            // Without IRangeSupport there is no bulk span
                                            // clearing, so any old span anchored here is removed
                                            // before a new one may be added.
                                            columnHeaderSpanModel.Remove(r, modelCol);
                                        }

                                        if (info.RowSpan != 1 || info.ColumnSpan != 1)
                                        {
                                            columnHeaderSpanModel.Add(r, modelCol, info.RowSpan, info.ColumnSpan);
                                        }
                                    }

                                    // The link handling matches the column case but at cell level.
                                    // The self-reference test compares both LinkRow and LinkColumn
                                    // with the target header cell.
                                    if (columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        IExpressionSupport targetModel = (IExpressionSupport)columnHeaderModel;
                                        ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                        targetModel.ReferenceStyle = ReferenceStyle.A1;

                                        // For header data, an undo replay restores the formula, or
                                        // the value when there is no formula, with no data-model
                                        // type check.
                                        if (canUpdateSheetDataModel && info.LinkRow == r && info.LinkColumn == modelCol)
                                        {
                                            targetModel.ReferenceStyle = range.ReferenceStyle;
                                            targetModel.SetFormula(r, modelCol, info.Formula);
                                            if (String.IsNullOrEmpty(info.Formula))
                                                columnHeaderModel.SetValue(r, modelCol, info.Value);
                                            targetModel.ReferenceStyle = ReferenceStyle.A1;
                                        }
                                        else
                                        {
                                            targetModel.SetFormula(r, modelCol, info.GetLinkString());
                                        }

                                        targetModel.ReferenceStyle = oldStyle;
                                    }
                                }
                                else if (r < columnHeaderModel.RowCount && c < columnHeaderModel.ColumnCount)
                                {
                                    // A null header info inside the existing header area clears
                                    // the cell for each selected aspect. Cells outside the header
                                    // model's row and column counts are left as they are.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!range.isPartial)
                                        {
                                            columnHeaderStyleModel.SetDirectInfo(r, modelCol, null);
                                        }
                                    }

                                    // The header cell's formula is cleared for All or Formulas.
                                    // Its value is cleared only when undo data is replayed.
                                    if (columnHeaderModel is IExpressionSupport)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)columnHeaderModel).SetFormula(r, modelCol, null);
                                            if (canUpdateSheetDataModel)
                                                columnHeaderModel.SetValue(r, modelCol, null);
                                        }
                                    }

                                    // Values are cleared without a preserveFormatting check here,
                                    // unlike the value write for non-null info.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        columnHeaderModel.SetValue(r, modelCol, null);
                                    }

                                    // With All, the tag and note are cleared and, without
                                    // IRangeSupport, any span anchored at the cell is removed.
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        columnHeaderModel.SetTag(r, modelCol, null);
                                        columnHeaderModel.SetNote(r, modelCol, null);
                                        if (!hasColumnHeaderSpanModel)
                                        {
                                            columnHeaderSpanModel.Remove(r, modelCol);
                                        }
                                    }

                                    if (columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)columnHeaderModel).SetFormula(r, modelCol, null);
                                        if (canUpdateSheetDataModel)
                                            columnHeaderModel.SetValue(r, modelCol, null);
                                    }
                                }
                            }
                        }

                        // This block runs only when both rows and columns are whole, that is, a
                        // whole-sheet paste. It copies the column header's default style,
                        // alternating styles and per-row and per-column header settings.
                        if (wholeRows)
                        {
                            // When the header model is a SubDefaultSheetDataModel, axis-level
                            // formulas and links below are skipped. Styles, tags and notes are
                            // still written.
                            SubDefaultSheetDataModel m_subDataModel = columnHeaderModel as SubDefaultSheetDataModel;

                            if (!range.isPartial)
                            {
                                if (!(preserveFormatting && hasSubDefaultSheetDataModelColumnHeader))
                                {
                                    // The header's default style is replaced with the clipboard's.
                                    // AltRowCount is then set to match the clipboard's alternating
                                    // styles before each slot is filled.
                                    columnHeaderStyleModel.SetDirectInfo(-1, -1, range.ColumnHeader.DefaultStyle);
                                    if (range.ColumnHeader.AltRowStyles != null)
                                    {
                                        StyleInfo[] st = range.ColumnHeader.AltRowStyles;
                                        columnHeaderStyleModel.AltRowCount = st.Length;
                                        for (int i = 0; i < st.Length; i++)
                                        {
                                            columnHeaderStyleModel.SetDirectAltRowInfo(i, st[i]);
                                        }
                                    }
                                    else
                                    {
                                        // With no alternating styles in the clipboard, the header
                                        // is reset to two empty slots. Its rows then alternate
                                        // between no direct styles.
                                        columnHeaderStyleModel.AltRowCount = 2;
                                        columnHeaderStyleModel.SetDirectAltRowInfo(0, null);
                                        columnHeaderStyleModel.SetDirectAltRowInfo(1, null);
                                    }
                                }
                            }

                            if (range.ColumnHeader.RowSettings != null)
                            {
                                // The header row count is set to exactly the clipboard's
                                // row-setting count, which can shrink the header. Example: a
                                // target with 3 header rows and a clipboard with 1 ends with 1.
                                columnHeaderModel.RowCount = range.ColumnHeader.RowSettings.RowCount;
                                for (int i = 0; i < columnHeaderModel.RowCount; i++)
                                {
                                    // RowSettings is a one-column grid, and column -1 addresses a
                                    // whole header row.
                                    CellInfo info = range.ColumnHeader.RowSettings[i, 0];
                                    if (info != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!range.isPartial)
                                            {
                                                if (!(preserveFormatting && hasSubDefaultSheetDataModelColumnHeader))
                                                {
                                                    columnHeaderStyleModel.SetDirectInfo(i, -1, info.Style);
                                                }
                                            }
                                        }

                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport)
                                        {
                                            // The row formula is written in the clipboard header's
                                            // reference style. A ParseException is swallowed,
                                            // leaving the row without a formula.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ReferenceStyle oldRefStyle = ((IExpressionSupport)columnHeaderModel).ReferenceStyle;
                                                ((IExpressionSupport)columnHeaderModel).ReferenceStyle = range.ColumnHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)columnHeaderModel).SetFormula(i, -1, info.Formula);
                                                    // This is the same undo-only restore as for header
                                                    // cells: only Formulas replays on header models that
                                                    // are not SubDefaultSheetDataModel.
                                                    if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) && 
                                                        (option == ClipboardPasteOptions.All || !(columnHeaderModel is SubDefaultSheetDataModel)))
                                                        columnHeaderModel.SetValue(i, -1, info.Value);
                                                }
                                                catch (ParseException)
                                                {
                                                }

                                                ((IExpressionSupport)columnHeaderModel).ReferenceStyle = oldRefStyle;
                                            }
                                        }

                                        // Row-level tags and notes come along only with All.
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            columnHeaderModel.SetTag(i, -1, info.Tag);
                                            columnHeaderModel.SetNote(i, -1, info.Note);
                                        }

                                        // A header row link is restored as the source formula or
                                        // value only when it points at the same row (LinkColumn
                                        // -1). Otherwise it becomes a link formula.
                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport targetModel = (IExpressionSupport)columnHeaderModel;
                                            ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                            targetModel.ReferenceStyle = ReferenceStyle.A1;

                                            if (canUpdateSheetDataModel && info.LinkRow == i && info.LinkColumn == -1)
                                            {
                                                targetModel.ReferenceStyle = range.ReferenceStyle;
                                                targetModel.SetFormula(i, -1, info.Formula);
                                                if (String.IsNullOrEmpty(info.Formula))
                                                    columnHeaderModel.SetValue(i, -1, info.Value);
                                                targetModel.ReferenceStyle = ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                targetModel.SetFormula(i, -1, info.GetLinkString());
                                            }

                                            targetModel.ReferenceStyle = oldStyle;
                                        }
                                    }
                                    else
                                    {
                                        // A null row setting clears the header row's direct style
                                        // for full ranges. No preserveFormatting check applies
                                        // here.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!range.isPartial)
                                            {
                                                columnHeaderStyleModel.SetDirectInfo(i, -1, null);
                                            }
                                        }

                                        //verify this is a formula model
                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport)
                                        {
                                            // With the formula model present, the row formula is
                                            // cleared. The value is cleared only for undo replays.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)columnHeaderModel).SetFormula(i, -1, null);
                                                if (canUpdateSheetDataModel)
                                                    columnHeaderModel.SetValue(i, -1, null);
                                            }
                                        }

                                        // The row tag and note are cleared only for All.
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            columnHeaderModel.SetTag(i, -1, null);
                                            columnHeaderModel.SetNote(i, -1, null);
                                        }

                                        // An AsLink paste of a source row with no settings removes
                                        // the row formula and, for undo replays, its value.
                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)columnHeaderModel).SetFormula(i, -1, null);
                                            if (canUpdateSheetDataModel)
                                                columnHeaderModel.SetValue(i, -1, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No row settings in the clipboard: the column header is emptied
                                // (RowCount 0), and then the axis settings addressed by header row
                                // 0 are cleared.
                                columnHeaderModel.RowCount = 0;
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!range.isPartial)
                                    {
                                        columnHeaderStyleModel.SetDirectInfo(0, -1, null);
                                    }
                                }

                                // The formula and value at header row 0 are cleared after the row
                                // count was set to 0.
                                if (m_subDataModel == null && columnHeaderModel is IExpressionSupport)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        ((IExpressionSupport)columnHeaderModel).SetFormula(0, -1, null);
                                        if (canUpdateSheetDataModel)
                                            columnHeaderModel.SetValue(0, -1, null);
                                    }
                                }

                                // With All, the tag and note at header row 0 are cleared as well.
                                if (option == ClipboardPasteOptions.All)
                                {
                                    columnHeaderModel.SetTag(0, -1, null);
                                    columnHeaderModel.SetNote(0, -1, null);
                                }
                                if (m_subDataModel == null && columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                {
                                    ((IExpressionSupport)columnHeaderModel).SetFormula(0, -1, null);
                                    if (canUpdateSheetDataModel)
                                        columnHeaderModel.SetValue(0, -1, null);
                                }
                            }

                            // Per-column header settings: the column count could rise only if
                            // canAddColumns were true. Column indexes here are used directly,
                            // without view-to-model mapping.
                            if (range.ColumnHeader.ColumnSettings != null)
                            {
                                if (canAddColumns && ColumnCount < range.ColumnHeader.ColumnSettings.ColumnCount)
                                {
                                    ColumnCount = range.ColumnHeader.ColumnSettings.ColumnCount;
                                }

                                // The loop covers columns present in both the sheet and the
                                // clipboard header. Example: 10 sheet columns and a 4-column
                                // clipboard header visit c = 0 to 3.
                                for (int c = 0; c < ColumnCount && c < range.ColumnHeader.ColumnCount; c++)
                                {
                                    CellInfo info = range.ColumnHeader.ColumnSettings[0, c];
                                    if (info != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!range.isPartial)
                                            {
                                                if (!(preserveFormatting && hasSubDefaultSheetDataModelColumnHeader))
                                                {
                                                    columnHeaderStyleModel.SetDirectInfo(-1, c, info.Style);
                                                }
                                            }
                                        }

                                        // Column-level header formulas are written in the
                                        // clipboard header's reference style. Parse failures are
                                        // swallowed silently.
                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ReferenceStyle oldRefStyle = ((IExpressionSupport)columnHeaderModel).ReferenceStyle;
                                                ((IExpressionSupport)columnHeaderModel).ReferenceStyle = range.ColumnHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)columnHeaderModel).SetFormula(-1, c, info.Formula);
                                                    // Here the value restore needs only an undo replay,
                                                    // an empty formula and a header model that is not a
                                                    // SubDefaultSheetDataModel. The option is not
                                                    // compared.
                                                    if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) && !(columnHeaderModel is SubDefaultSheetDataModel))
                                                        columnHeaderModel.SetValue(-1, c, info.Value);
                                                }
                                                catch (ParseException)
                                                {
                                                }

                                                ((IExpressionSupport)columnHeaderModel).ReferenceStyle = oldRefStyle;
                                            }
                                        }

                                        // Column-level tags and notes are copied with All.
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            columnHeaderModel.SetTag(-1, c, info.Tag);
                                            columnHeaderModel.SetNote(-1, c, info.Note);
                                        }

                                        // A header column link is restored when it points at the
                                        // same column (LinkRow -1, LinkColumn c). Otherwise it
                                        // becomes a link formula built in A1 style.
                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport targetModel = (IExpressionSupport)columnHeaderModel;
                                            ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                            targetModel.ReferenceStyle = ReferenceStyle.A1;

                                            if (canUpdateSheetDataModel && info.LinkRow == -1 && info.LinkColumn == c)
                                            {
                                                targetModel.ReferenceStyle = range.ReferenceStyle;
                                                targetModel.SetFormula(-1, c, info.Formula);
                                                if (String.IsNullOrEmpty(info.Formula))
                                                    columnHeaderModel.SetValue(-1, c, info.Value);
                                                targetModel.ReferenceStyle = ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                targetModel.SetFormula(-1, c, info.GetLinkString());
                                            }

                                            targetModel.ReferenceStyle = oldStyle;
                                        }
                                    }
                                    else
                                    {
                                        // A null column setting clears the header column's direct
                                        // style for full ranges.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!range.isPartial)
                                            {
                                                columnHeaderStyleModel.SetDirectInfo(-1, c, null);
                                            }
                                        }

                                        // The formula clear at column level follows the same
                                        // pattern: the formula goes for All or Formulas, and the
                                        // value only under undo replays.
                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)columnHeaderModel).SetFormula(-1, c, null);
                                                if (canUpdateSheetDataModel)
                                                    columnHeaderModel.SetValue(-1, c, null);
                                            }
                                        }

                                        // The column tag and note are cleared with All.
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            columnHeaderModel.SetTag(-1, c, null);
                                            columnHeaderModel.SetNote(-1, c, null);
                                        }

                                        // An AsLink paste of a column with no settings removes the
                                        // link formula, and for undo replays the value.
                                        if (m_subDataModel == null && columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)columnHeaderModel).SetFormula(-1, c, null);
                                            if (canUpdateSheetDataModel)
                                                columnHeaderModel.SetValue(-1, c, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No column settings in the clipboard: every existing header
                                // column has its axis style, formula, tag, note and link cleared
                                // according to option.
                                for (int c = 0; c < columnHeaderModel.ColumnCount; c++)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!range.isPartial)
                                        {
                                            columnHeaderStyleModel.SetDirectInfo(-1, c, null);
                                        }
                                    }

                                    // The header column's formula is cleared when the header is a
                                    // formula model that is not a SubDefaultSheetDataModel.
                                    if (m_subDataModel == null && columnHeaderModel is IExpressionSupport)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)columnHeaderModel).SetFormula(-1, c, null);
                                            if (canUpdateSheetDataModel)
                                                columnHeaderModel.SetValue(-1, c, null);
                                        }
                                    }

                                    // With All, the header column's tag and note are cleared.
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        columnHeaderModel.SetTag(-1, c, null);
                                        columnHeaderModel.SetNote(-1, c, null);
                                    }

                                    // The link formula is cleared for AsLink pastes of columns
                                    // with no settings.
                                    if (m_subDataModel == null && columnHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)columnHeaderModel).SetFormula(-1, c, null);
                                        if (canUpdateSheetDataModel)
                                            columnHeaderModel.SetValue(-1, c, null);
                                    }
                                }
                            }
                        }
                    }
                }

                // The footer is pasted only when columns are whole (isColumnFooter) and the
                // clipboard carries a footer.
                if (isColumnFooter && range.ColumnFooter != null)
                {
                    bool hasSubDefaultSheetDataModelColumnFooter = columnFooterDataModel is SubDefaultSheetDataModel;
                    // Before formulas are written, array formulas in the footer sheet's
                    // destination area are cleared. If the call reports failure,
                    // NotSupportedException aborts the rest of the paste, while the finally blocks
                    // still end suppression and batching.
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                    {
                        if (columnFooterDataModel is AggregationDataModel)
                        {
                            var aggregationModel = (AggregationDataModel)columnFooterDataModel;
                            if (!aggregationModel.footerSheet.ClearAllArrayFormulaInRange(row, col, rowCount, colCount, false, false))
                            {
                                throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.ChangePartOfArray"));
                            }
                        }
                    }

                    // Footer rows are added on demand, as with the column header. Columns are
                    // bounded the same way as the body.
                    for (int r = 0; r < range.ColumnFooter.RowCount && (canAddHeaderRows || r < columnFooterDataModel.RowCount); r++)
                    {
                        if (canAddHeaderRows && r >= columnFooterDataModel.RowCount)
                        {
                            columnFooterDataModel.RowCount = r + 1;
                        }

                        for (int c = col; c - col < range.ColumnFooter.ColumnCount && (canAddColumns || c < ColumnCount && c < col + colCount); c++)
                        {
                            int modelCol = GetModelColumnFromViewColumn(c);
                            // The alternate-row index is r modulo AltRowCount. A locked footer
                            // cell on a protected sheet, or a static or read-only one in a values
                            // paste, is skipped.
                            columnFooterStyleModel.GetCompositeInfo(r, modelCol, r % columnFooterStyleModel.AltRowCount, activeCellStyleInfo);
                            if (activeCellStyleInfo.Locked && Protect) continue;

                            if (option == ClipboardPasteOptions.Values && (activeCellStyleInfo.CellType is IStaticSupport && ((IStaticSupport)activeCellStyleInfo.CellType).Static || activeCellStyleInfo.CellType is IReadOnlySupport && ((IReadOnlySupport)activeCellStyleInfo.CellType).ReadOnly))
                            {
                                continue;
                            }

                            // Clipboard footer cells are indexed by footer row and view offset
                            // from col.
                            CellInfo info = range.ColumnFooter[r, c - col];
                            if (info != null)
                            {
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    // Footer styles follow the header rules. preserveFormatting
                                    // shields them only for SubDefaultSheetDataModel footers, and
                                    // the footer row or column lock decides whether Locked=false
                                    // is forced.
                                    if (!range.isPartial && !(preserveFormatting && hasSubDefaultSheetDataModelColumnFooter))
                                    {
                                        pasteStyleInfo = info.Style;
                                        if (!keepLocked)
                                        {
                                            if (pasteStyleInfo != null && pasteStyleInfo.IsLockedSet() && pasteStyleInfo.Locked)
                                            {
                                                pasteStyleInfo.ResetLocked();
                                            }

                                            if (ColumnFooter.Rows[r].Locked || ColumnFooter.Columns[c].Locked)
                                            {
                                                if (pasteStyleInfo == null)
                                                {
                                                    pasteStyleInfo = new StyleInfo();
                                                }

                                                pasteStyleInfo.Locked = false;
                                            }
                                        }

                                        columnFooterStyleModel.SetDirectInfo(r, modelCol, pasteStyleInfo);
                                        if (!keepLocked && Protect && pasteStyleInfo != null && pasteStyleInfo.Locked)
                                        {
                                            ColumnFooter.Cells[r, c].Locked = false;
                                        }

                                        if (columnFooterStyleModel is IParseFormatSupport)
                                        {
                                            IParseFormatSupport isupport = (IParseFormatSupport)columnFooterStyleModel;
                                            isupport.SetParseFormat(r, modelCol, info.FormatString, info.FormatInfo);
                                        }
                                    }
                                }

                                // isSetValue marks footer cells whose content comes from a formula
                                // on a SubDefaultSheetDataModel, so the value step leaves them
                                // alone.
                                bool isSetValue = false;
                                if (columnFooterDataModel is IExpressionSupport)
                                {
                                    // The footer formula is written in the footer's clipboard
                                    // reference style. Parse failures are swallowed and the
                                    // previous style is restored.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        ReferenceStyle oldRefStyle = ((IExpressionSupport)columnFooterDataModel).ReferenceStyle;
                                        ((IExpressionSupport)columnFooterDataModel).ReferenceStyle = range.ColumnFooter.ReferenceStyle;
                                        try
                                        {
                                            isSetValue = !String.IsNullOrEmpty(info.Formula) && columnFooterDataModel is SubDefaultSheetDataModel;
                                            ((IExpressionSupport)columnFooterDataModel).SetFormula(r, modelCol, info.Formula);
                                            if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula)
                                                && (option == ClipboardPasteOptions.All || !(columnFooterDataModel is SubDefaultSheetDataModel)))
                                                columnFooterDataModel.SetValue(r, modelCol, info.Value);
                                        }
                                        catch (ParseException)
                                        {
                                        }

                                        ((IExpressionSupport)columnFooterDataModel).ReferenceStyle = oldRefStyle;
                                    }
                                }

                                // The values step is wrapped in an empty catch, so a rejected
                                // value leaves the footer cell unchanged without raising anything.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                {
                                    try
                                    {
                                        // During an undo replay of values, a source formula is
                                        // re-applied on SubDefaultSheetDataModel footers instead
                                        // of its cached value.
                                        if (canUpdateSheetDataModel && option == ClipboardPasteOptions.Values && !String.IsNullOrEmpty(info.Formula))
                                        {
                                            var dm = columnFooterDataModel;
                                            SubDefaultSheetDataModel defaultDm = dm as SubDefaultSheetDataModel;
                                            if (defaultDm != null)
                                            {
                                                ReferenceStyle refStyle = ((IExpressionSupport)defaultDm).ReferenceStyle;
                                                ((IExpressionSupport)defaultDm).ReferenceStyle = range.ReferenceStyle;
                                                try
                                                {
                                                    isSetValue = true;
                                                    defaultDm.SetFormula(r, modelCol, info.Formula);
                                                }
                                                finally
                                                {
                                                    ((IExpressionSupport)defaultDm).ReferenceStyle = refStyle;
                                                }
                                            }
                                        }

                                        // Unlike the header paths, preserveFormatting does not
                                        // block this footer value write.
                                        if(!isSetValue)
                                            columnFooterDataModel.SetValue(r, modelCol, info.Value);
                                    }
                                    catch { }
                                }

                                // With All, tags, notes and spans are copied. Footers that support
                                // aggregation also get the cell's aggregation format string and
                                // type.
                                if (option == ClipboardPasteOptions.All)
                                {
                                    columnFooterDataModel.SetTag(r, modelCol, info.Tag);
                                    columnFooterDataModel.SetNote(r, modelCol, info.Note);
                                    if (!hasColumnFooterSpanModel)
                                    {
                                        columnFooterSpanModel.Remove(r, modelCol);
                                    }

                                    if (info.RowSpan != 1 || info.ColumnSpan != 1)
                                    {
                                        columnFooterSpanModel.Add(r, modelCol, info.RowSpan, info.ColumnSpan);
                                    }

                                    IAggregationSupport aggregationSupport = columnFooterDataModel as IAggregationSupport;
                                    if (aggregationSupport != null)
                                    {
                                        aggregationSupport.SetCellAggregationFormat(r, modelCol, info.AggregationFormatString);
                                        aggregationSupport.SetCellAggregationType(r, modelCol, info.AggregationType);
                                    }
                                }

                                // Footer links follow the header rule: a self-link during an undo
                                // replay restores the formula or value, and any other link becomes
                                // a formula from GetLinkString.
                                if (columnFooterDataModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                {
                                    IExpressionSupport targetModel = (IExpressionSupport)columnFooterDataModel;
                                    ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                    targetModel.ReferenceStyle = ReferenceStyle.A1;

                                    if (canUpdateSheetDataModel && info.LinkRow == r && info.LinkColumn == modelCol)
                                    {
                                        targetModel.ReferenceStyle = range.ReferenceStyle;
                                        targetModel.SetFormula(r, modelCol, info.Formula);
                                        if (String.IsNullOrEmpty(info.Formula))
                                            columnFooterDataModel.SetValue(r, modelCol, info.Value);
                                        targetModel.ReferenceStyle = ReferenceStyle.A1;
                                    }
                                    else
                                    {
                                        targetModel.SetFormula(r, modelCol, info.GetLinkString());
                                    }

                                    targetModel.ReferenceStyle = oldStyle;
                                }
                            }
                            else if (r < columnFooterDataModel.RowCount && c < columnFooterDataModel.ColumnCount)
                            {
                                // A null footer info inside the existing footer clears the
                                // formula, and under undo replays the value, for All or Formulas.
                                if (columnFooterDataModel is IExpressionSupport)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        ((IExpressionSupport)columnFooterDataModel).SetFormula(r, modelCol, null);
                                        if (canUpdateSheetDataModel)
                                            columnFooterDataModel.SetValue(r, modelCol, null);
                                    }
                                }

                                // Values are cleared for All or Values, with no preserve flags
                                // checked.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                {
                                    columnFooterDataModel.SetValue(r, modelCol, null);
                                }

                                // The footer cell's direct style is removed only for full ranges
                                // with a formatting option.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!range.isPartial)
                                    {
                                        columnFooterStyleModel.SetDirectInfo(r, modelCol, null);
                                    }
                                }

                                // With All, the tag, note and span are cleared. Aggregation is
                                // reset to an empty format and AggregationType.None.
                                if (option == ClipboardPasteOptions.All)
                                {
                                    columnFooterDataModel.SetTag(r, modelCol, null);
                                    columnFooterDataModel.SetNote(r, modelCol, null);
                                    if (!hasColumnFooterSpanModel)
                                    {
                                        columnFooterSpanModel.Remove(r, modelCol);
                                    }

                                    IAggregationSupport aggregationSupport = columnFooterDataModel as IAggregationSupport;
                                    if (aggregationSupport != null)
                                    {
                                        aggregationSupport.SetCellAggregationFormat(r, modelCol, String.Empty);
                                        aggregationSupport.SetCellAggregationType(r, modelCol, AggregationType.None);
                                    }
                                }

                                // An AsLink paste clears the footer formula, and the value only
                                // for undo replays.
                                if (columnFooterDataModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                {
                                    ((IExpressionSupport)columnFooterDataModel).SetFormula(r, modelCol, null);
                                    if (canUpdateSheetDataModel)
                                        columnFooterDataModel.SetValue(r, modelCol, null);
                                }
                            }
                        }
                    }

                    // Array formulas recorded in the footer's rangeReferences are re-created after
                    // the cell pass. This is skipped entirely when any row or column is mapped.
                    if (columnFooterDataModel is IExpressionSupport)
                    {
                        if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas) && !HasMappedColumn && !HasMappedRow)
                        {
                            ReferenceStyle oldRefStyle = ((IExpressionSupport)columnFooterDataModel).ReferenceStyle;
                            ((IExpressionSupport)columnFooterDataModel).ReferenceStyle = range.ColumnFooter.ReferenceStyle;

                            // The offset is the paste start minus the copy anchor, with -1 anchors
                            // counted as 0. Example: a copy anchored at (2,1) pasted at (5,4)
                            // moves an array at rows 2-3 to rows 5-6, which is then clipped to the
                            // paste range.
                            int offsetRow = (row - (range.AnchorRow == -1 ? 0 : range.AnchorRow));
                            int offsetColumn = (col - (range.AnchorColumn == -1 ? 0 : range.AnchorColumn));
                            var copyRange = new CellRange(row, col, rowCount, colCount);
                            if (range.ColumnFooter.rangeReferences != null)
                            {
                                foreach (var item in range.ColumnFooter.rangeReferences)
                                {
                                    // Arrays that fall completely outside the paste range after
                                    // shifting intersect to null and are skipped.
                                    CellRange itemRange = new CellRange(item.Key);
                                    itemRange.Shift(offsetRow, offsetColumn);
                                    itemRange = itemRange.IntersectWith(copyRange);
                                    if (itemRange == null)
                                    {
                                        continue;
                                    }

                                    // If IsModelColumnSpanWithin or IsModelRowSpanWithin reports
                                    // true for the shifted range, the paste aborts with
                                    // NotSupportedException. The finally blocks still run.
                                    if (IsModelColumnSpanWithin(itemRange.Column, itemRange.Column + itemRange.ColumnCount - 1) || IsModelRowSpanWithin(itemRange.Row, itemRange.Row + itemRange.RowCount - 1))
                                    {
                                        throw new NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.SetArrayFormula.NotSuccess"));
                                    }

                                    // Only AggregationDataModel footers receive the array, written
                                    // on their footer sheet. The end row and column are start +
                                    // count - 1; for example, row 5 with 2 rows ends at row 6.
                                    if (columnFooterDataModel is AggregationDataModel)
                                    {
                                        var aggregationModel = (AggregationDataModel)columnFooterDataModel;
                                        ((GrapeCity.Spreadsheet.Worksheet)aggregationModel.footerSheet).SetFormulaArray(itemRange.Row, itemRange.Column, itemRange.Row + itemRange.RowCount - 1, itemRange.Column + itemRange.ColumnCount - 1, item.Value, false);
                                    }
                                }
                            }

                            ((IExpressionSupport)columnFooterDataModel).ReferenceStyle = oldRefStyle;
                        }
                    }

                    // Footer-wide settings (default style, alternating styles, per-row and
                    // per-column styles) are copied only for whole-sheet pastes.
                    if (wholeRows)
                    {
                        if (!range.isPartial)
                        {
                            // For full ranges the footer default style is replaced, and its
                            // alternating styles are copied or reset to two empty slots.
                            columnFooterStyleModel.SetDirectInfo(-1, -1, range.ColumnFooter.DefaultStyle);
                            if (range.ColumnFooter.AltRowStyles != null)
                            {
                                StyleInfo[] st = range.ColumnFooter.AltRowStyles;
                                columnFooterStyleModel.AltRowCount = st.Length;
                                for (int i = 0; i < st.Length; i++)
                                {
                                    columnFooterStyleModel.SetDirectAltRowInfo(i, st[i]);
                                }
                            }
                            else if (!range.isPartial)
                            {
                                columnFooterStyleModel.AltRowCount = 2;
                                columnFooterStyleModel.SetDirectAltRowInfo(0, null);
                                columnFooterStyleModel.SetDirectAltRowInfo(1, null);
                            }
                        }

                        if (range.ColumnFooter.RowSettings != null)
                        {
                            // The footer row count becomes exactly the clipboard's row-setting
                            // count. Each row's direct style is then set from the clipboard or
                            // cleared.
                            columnFooterDataModel.RowCount = range.ColumnFooter.RowSettings.RowCount;
                            for (int i = 0; i < columnFooterDataModel.RowCount; i++)
                            {
                                CellInfo info = range.ColumnFooter.RowSettings[i, 0];
                                // Only styles are copied for footer rows; no formulas, tags or
                                // links are written at footer row level.
                                if (info != null)
                                {
                                    if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting) && !range.isPartial)
                                    {
                                        columnFooterStyleModel.SetDirectInfo(i, -1, info.Style);
                                    }
                                }
                                else if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!range.isPartial)
                                    {
                                        columnFooterStyleModel.SetDirectInfo(i, -1, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no row settings, the footer is emptied and the direct style at
                            // footer row 0 is cleared.
                            columnFooterDataModel.RowCount = 0;
                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                            {
                                if (!range.isPartial)
                                {
                                    columnFooterStyleModel.SetDirectInfo(0, -1, null);
                                }
                            }
                        }

                        // The footer column count could rise only through canAddColumns. The loop
                        // covers columns present in both the sheet and the clipboard footer.
                        if (range.ColumnFooter.ColumnSettings != null)
                        {
                            if (canAddColumns && ColumnCount < range.ColumnFooter.ColumnSettings.ColumnCount)
                            {
                                ColumnCount = range.ColumnFooter.ColumnSettings.ColumnCount;
                            }

                            for (int c = 0; c < ColumnCount && c < range.ColumnFooter.ColumnCount; c++)
                            {
                                CellInfo info = range.ColumnFooter.ColumnSettings[0, c];
                                if (info != null)
                                {
                                    // A column setting's style is copied unless preserveFormatting
                                    // applies to a SubDefaultSheetDataModel footer. A null setting
                                    // clears the column style under the same guard.
                                    if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting) && !range.isPartial && !(preserveFormatting && hasSubDefaultSheetDataModelColumnFooter))
                                    {
                                        columnFooterStyleModel.SetDirectInfo(-1, c, info.Style);
                                    }
                                }
                                else if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!range.isPartial && (!preserveFormatting || !hasSubDefaultSheetDataModelColumnFooter))
                                    {
                                        columnFooterStyleModel.SetDirectInfo(-1, c, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no column settings, every footer column's direct style is
                            // cleared for full ranges, subject to the same preserveFormatting
                            // rule.
                            for (int c = 0; c < columnFooterDataModel.ColumnCount; c++)
                            {
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!range.isPartial && (!preserveFormatting || !hasSubDefaultSheetDataModelColumnFooter))
                                    {
                                        columnFooterStyleModel.SetDirectInfo(-1, c, null);
                                    }
                                }
                            }
                        }
                    }
                }

                #region Row header
                // Row-axis settings mirror the column-axis block, driven by wholeRows and indexed
                // by view row with -1 as the column.
                if (wholeRows)
                {
                    if (range.RowSettings != null)
                    {
                        // Example: row 4, rowCount 3 and a 10-row clipboard give r = 4 to 6. A
                        // 2-row clipboard gives r = 4 to 5.
                        for (int r = row; r - row < range.RowSettings.RowCount && (canAddRows || r < RowCount && r < row + rowCount); r++)
                        {
                            if (canAddRows && r >= RowCount)
                            {
                                RowCount = r + 1;
                            }

                            if (r < RowCount)
                            {
                                // A values-only paste skips rows whose row-level cell type is
                                // static or read-only.
                                if (option == ClipboardPasteOptions.Values && (Rows[r].CellType is IStaticSupport && ((IStaticSupport)Rows[r].CellType).Static || Rows[r].CellType is IReadOnlySupport && ((IReadOnlySupport)Rows[r].CellType).ReadOnly))
                                {
                                    continue;
                                }

                                int modelRow = GetModelRowFromViewRow(r);
                                // On a protected sheet, a row whose composite row-level style is
                                // locked is skipped entirely.
                                if (Protect && styleModel.GetCompositeInfo(modelRow, -1, -1, null).Locked)
                                {
                                    continue;
                                }

                                // RowSettings is a one-column grid indexed by view offset from
                                // row.
                                CellInfo info = range.RowSettings[r - row, 0];
                                if (info != null)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!range.isPartial)
                                        {
                                            if (!(preserveFormatting && hasWorksheetDataModel))
                                            {
                                                // Row styles follow the column rules:
                                                // preserveFormatting shields worksheet-backed models
                                                // only. Unless keepLocked is set, Locked=true is
                                                // reset and a locked target row gets Locked=false.
                                                pasteStyleInfo = info.Style;
                                                if (!keepLocked)
                                                {
                                                    if (pasteStyleInfo != null && pasteStyleInfo.IsLockedSet() && pasteStyleInfo.Locked)
                                                    {
                                                        pasteStyleInfo.ResetLocked();
                                                    }

                                                    if (Rows[r].Locked)
                                                    {
                                                        if (pasteStyleInfo == null)
                                                        {
                                                            pasteStyleInfo = new StyleInfo();
                                                        }

                                                        pasteStyleInfo.Locked = false;
                                                    }
                                                }

                                                styleModel.SetDirectInfo(modelRow, -1, pasteStyleInfo);
                                                // A pasted row style that still reads as locked on a
                                                // protected sheet unlocks the row, so its cells are
                                                // not skipped in the body pass.
                                                if (!keepLocked && Protect && pasteStyleInfo != null && pasteStyleInfo.Locked)
                                                {
                                                    Rows[r].Locked = false;
                                                }
                                            }

                                            // Apply the conditional formatting styles.
                                            if (styleModel is DefaultSheetStyleModel && info.ConditionalFormats != null && info.ConditionalFormats.Length > 0)
                                            {
                                                // Conditional formats are re-created on the whole
                                                // row with column -1. Without any, the row's
                                                // existing ones are cleared.
                                                for (int i = 0; i < info.ConditionalFormats.Length; i++)
                                                {
                                                    ((DefaultSheetStyleModel)styleModel).SetConditionalFormat(modelRow, -1, info.ConditionalFormats[i].Style, info.ConditionalFormats[i].ComparisonOperator, info.ConditionalFormats[i].FirstCondition, info.ConditionalFormats[i].LastCondition);
                                                }
                                            }
                                            else
                                            {
                                                ClearConditionalFormats(r, -1);
                                            }
                                        }
                                    }

                                    //verify this is a formula model
                                    if (dataModel is IExpressionSupport && (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas))
                                    {
                                        // The row formula is written in the clipboard's reference
                                        // style. A ParseException stores the text instead, and the
                                        // model's style is put back afterwards.
                                        ReferenceStyle oldRefStyle = ((IExpressionSupport)dataModel).ReferenceStyle;
                                        ((IExpressionSupport)dataModel).ReferenceStyle = range.ReferenceStyle;
                                        try
                                        {
                                            ((IExpressionSupport)dataModel).SetFormula(modelRow, -1, info.Formula);
                                            // This is the undo-only value restore for Formulas
                                            // replays, limited to models that are not a
                                            // WorksheetDataModel.
                                            if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) && 
                                                (option == ClipboardPasteOptions.All || !(dataModel is WorksheetDataModel)))
                                                dataModel.SetValue(modelRow, -1, info.Value);
                                        }
                                        catch (ParseException)
                                        {
                                            // users need to modify the formula to fit the current global setting
                                            SetText(modelRow, -1, info.Formula);
                                        }

                                        ((IExpressionSupport)dataModel).ReferenceStyle = oldRefStyle;
                                    }

                                    // Row tags live on rowAxisModel, keyed by model row, and
                                    // travel with formatting.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        rowAxisModel.SetTag(modelRow, info.Tag);
                                    }

                                    // With All, the row's error text is copied when the data model
                                    // supports error text.
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        IErrorTextSupport support = dataModel as IErrorTextSupport;
                                        if (support != null) support.SetRowErrorText(modelRow, info.ErrorText);
                                    }

                                    if (dataModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        IExpressionSupport targetModel = (IExpressionSupport)dataModel;
                                        ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                        targetModel.ReferenceStyle = ReferenceStyle.A1;

                                        // A self-link on the same model row during an undo replay
                                        // restores the original formula, or the value when there
                                        // is no formula. Other links become link formulas in A1
                                        // style.
                                        if (canUpdateSheetDataModel && info.LinkRow == modelRow && info.LinkColumn == -1)
                                        {
                                            targetModel.ReferenceStyle = range.ReferenceStyle;
                                            targetModel.SetFormula(modelRow, -1, info.Formula);
                                            if (String.IsNullOrEmpty(info.Formula))
                                                dataModel.SetValue(modelRow, -1, info.Value);

                                            targetModel.ReferenceStyle = ReferenceStyle.A1;
                                        }
                                        else
                                        {
                                            targetModel.SetFormula(modelRow, -1, info.GetLinkString());
                                        }

                                        targetModel.ReferenceStyle = oldStyle;
                                    }
                                }
                                else if (r < dataModel.RowCount)
                                {
                                    // A null row info clears the row's settings. Here
                                    // preserveFormatting alone blocks the style clear, whatever
                                    // the model type.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!range.isPartial && !preserveFormatting)
                                        {
                                            StyleInfo activeCellStyleInfoLocked = null;
                                            // With flattening on and a locked worksheet default
                                            // style, the cleared row receives an explicit unlocked
                                            // style instead of null.
                                            if (flattenStyleInRange)
                                            {
                                                var worksheetStyleModel = styleModel as WorksheetStyleModel;
                                                if (worksheetStyleModel != null)
                                                {
                                                    GrapeCity.Spreadsheet.StyleFormat styleFormat = worksheetStyleModel.GetStyleFormat(-1, -1);
                                                    GrapeCity.Spreadsheet.CellProtection protection = styleFormat.Protection;
                                                    if (protection.Locked)
                                                    {
                                                        activeCellStyleInfoLocked = new StyleInfo();
                                                        activeCellStyleInfoLocked.Locked = false;
                                                    }
                                                }
                                            }

                                            styleModel.SetDirectInfo(modelRow, -1, activeCellStyleInfoLocked);
                                        }
                                    }

                                    // verify this is a formula model
                                    if (dataModel is IExpressionSupport)
                                    {
                                        // The row formula is cleared, and the value only during
                                        // undo replays.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)dataModel).SetFormula(modelRow, -1, null);
                                            if (canUpdateSheetDataModel)
                                                dataModel.SetValue(modelRow, -1, null);
                                        }
                                    }

                                    // The row's value is cleared for All or Values.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        dataModel.SetValue(modelRow, -1, null);
                                    }

                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        rowAxisModel.SetTag(modelRow, null);
                                    }

                                    // The row's error text is cleared whatever the option is,
                                    // unlike the non-null branch where it is written only for All.
                                    IErrorTextSupport support = dataModel as IErrorTextSupport;
                                    if (support != null) support.SetRowErrorText(modelRow, null);

                                    // Existing row conditional formats are cleared for full
                                    // ranges.
                                    if (!range.isPartial)
                                        ClearConditionalFormats(r, -1);

                                    if (dataModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)dataModel).SetFormula(modelRow, -1, null);
                                        if (canUpdateSheetDataModel)
                                            dataModel.SetValue(modelRow, -1, null);
                                    }
                                }
                            }
                        }
                    }

                    // Row header cells: one model row per view row, header columns from 0, with
                    // header columns added on demand.
                    if (range.RowHeader != null)
                    {
                        for (int r = row; r - row < range.RowHeader.RowCount && (canAddRows || r < RowCount && r < row + rowCount); r++)
                        {
                            if (canAddRows && r >= RowCount)
                            {
                                RowCount = r + 1;
                            }

                            // The row header is addressed by model row, while lock checks and
                            // clipboard indexing use the view row r.
                            int modelRow = GetModelRowFromViewRow(r);
                            for (int c = 0; c < range.RowHeader.ColumnCount && (canAddHeaderColumns || c < rowHeaderModel.ColumnCount); c++)
                            {
                                if (canAddHeaderColumns && c >= rowHeaderModel.ColumnCount)
                                {
                                    rowHeaderModel.ColumnCount = c + 1;
                                }

                                // The alternating slot uses the view row r modulo AltRowCount,
                                // while the style lookup uses the model row.
                                rowHeaderStyleModel.GetCompositeInfo(modelRow, c, r % rowHeaderStyleModel.AltRowCount, activeCellStyleInfo);
                                if (activeCellStyleInfo.Locked && Protect) continue;

                                if (option == ClipboardPasteOptions.Values && (activeCellStyleInfo.CellType is IStaticSupport && ((IStaticSupport)activeCellStyleInfo.CellType).Static || activeCellStyleInfo.CellType is IReadOnlySupport && ((IReadOnlySupport)activeCellStyleInfo.CellType).ReadOnly))
                                {
                                    continue;
                                }

                                // Clipboard row header cells are indexed by view offset from row
                                // and by header column.
                                CellInfo info = range.RowHeader[r - row, c];
                                if (info != null)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!range.isPartial)
                                        {
                                            pasteStyleInfo = info.Style;
                                            // When the layout is marked dirty, the pasted style is
                                            // copied without its CellType, and any failure is
                                            // swallowed.
                                            if (isLayoutDirty && pasteStyleInfo != null)
                                            {
                                                try
                                                {
                                                    pasteStyleInfo = new StyleInfo(pasteStyleInfo);
                                                    pasteStyleInfo.CellType = null;
                                                }
                                                catch { }
                                            }

                                            // Styles are written unless preserveFormatting applies
                                            // to a SubDefaultSheetDataModel row header. The
                                            // locking rules then use the header row or column
                                            // lock.
                                            if (!(preserveFormatting && hasSubDefaultSheetDataModelRowHeader))
                                            {
                                                if (!keepLocked)
                                                {
                                                    if (pasteStyleInfo != null && pasteStyleInfo.IsLockedSet() && pasteStyleInfo.Locked)
                                                    {
                                                        pasteStyleInfo.ResetLocked();
                                                    }

                                                    if (RowHeader.Rows[r].Locked || RowHeader.Columns[c].Locked)
                                                    {
                                                        if (pasteStyleInfo == null)
                                                        {
                                                            pasteStyleInfo = new StyleInfo();
                                                        }

                                                        pasteStyleInfo.Locked = false;
                                                    }
                                                }

                                                if (!range.isPartial)
                                                {
                                                    // The header cell's style is set, the cell is
                                                    // unlocked if the style still reads locked on a
                                                    // protected sheet, and the parse format is stored
                                                    // when supported.
                                                    rowHeaderStyleModel.SetDirectInfo(modelRow, c, pasteStyleInfo);
                                                    if (!keepLocked && Protect && pasteStyleInfo != null && pasteStyleInfo.Locked)
                                                    {
                                                        RowHeader.Cells[r, c].Locked = false;
                                                    }

                                                    if (rowHeaderStyleModel is IParseFormatSupport)
                                                    {
                                                        IParseFormatSupport isupport = (IParseFormatSupport)rowHeaderStyleModel;
                                                        isupport.SetParseFormat(modelRow, c, info.FormatString, info.FormatInfo);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // isSetValue marks cells filled by a non-empty formula on a
                                    // SubDefaultSheetDataModel row header, so the value step skips
                                    // them.
                                    bool isSetValue = false;
                                    if (rowHeaderModel is IExpressionSupport)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            // preserveFormulas keeps existing formulas only for
                                            // SubDefaultSheetDataModel row headers. Parse failures
                                            // are swallowed silently.
                                            if (!preserveFormulas || !hasSubDefaultSheetDataModelRowHeader)
                                            {
                                                ReferenceStyle oldRefStyle = ((IExpressionSupport)rowHeaderModel).ReferenceStyle;
                                                ((IExpressionSupport)rowHeaderModel).ReferenceStyle = range.RowHeader.ReferenceStyle;
                                                try
                                                {
                                                    isSetValue = !String.IsNullOrEmpty(info.Formula) && rowHeaderModel is SubDefaultSheetDataModel;
                                                    ((IExpressionSupport)rowHeaderModel).SetFormula(modelRow, c, info.Formula);
                                                    if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) && 
                                                        (option == ClipboardPasteOptions.All || !(rowHeaderModel is SubDefaultSheetDataModel)))
                                                        rowHeaderModel.SetValue(modelRow, c, info.Value);
                                                }
                                                catch (ParseException)
                                                {
                                                }

                                                ((IExpressionSupport)rowHeaderModel).ReferenceStyle = oldRefStyle;
                                            }
                                        }
                                    }

                                    // The values step is wrapped in an empty catch. During a
                                    // values undo replay it re-applies source formulas on
                                    // SubDefaultSheetDataModel headers.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        try
                                        {
                                            if (!preserveFormulas || !hasSubDefaultSheetDataModelRowHeader)
                                            {
                                                if (canUpdateSheetDataModel && option == ClipboardPasteOptions.Values && !String.IsNullOrEmpty(info.Formula))
                                                {
                                                    var dm = rowHeaderModel;
                                                    SubDefaultSheetDataModel defaultDm = dm as SubDefaultSheetDataModel;
                                                    if (defaultDm != null)
                                                    {
                                                        ReferenceStyle refStyle = ((IExpressionSupport)defaultDm).ReferenceStyle;
                                                        ((IExpressionSupport)defaultDm).ReferenceStyle = range.ReferenceStyle;
                                                        try
                                                        {
                                                            isSetValue = true;
                                                            defaultDm.SetFormula(modelRow, c, info.Formula);
                                                        }
                                                        finally
                                                        {
                                                            ((IExpressionSupport)defaultDm).ReferenceStyle = refStyle;
                                                        }
                                                    }
                                                }

                                                if (!isSetValue)
                                                {
                                                    rowHeaderModel.SetValue(modelRow, c, info.Value);
                                                }
                                            }
                                        }
                                        catch { }
                                    }

                                    // With All, the tag, note and span are copied. Old spans are
                                    // removed per cell only when the span model lacks
                                    // IRangeSupport.
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        rowHeaderModel.SetTag(modelRow, c, info.Tag);
                                        rowHeaderModel.SetNote(modelRow, c, info.Note);
                                        if (!hasRowHeaderSpanModel)
                                        {
                                            rowHeaderSpanModel.Remove(modelRow, c);
                                        }

                                        if (info.RowSpan != 1 || info.ColumnSpan != 1)
                                        {
                                            rowHeaderSpanModel.Add(modelRow, c, info.RowSpan, info.ColumnSpan);
                                        }
                                    }

                                    // A row header link restores the source content when it points
                                    // at the same cell during an undo replay. Otherwise it becomes
                                    // a link formula.
                                    if (rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        IExpressionSupport targetModel = (IExpressionSupport)rowHeaderModel;
                                        ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                        targetModel.ReferenceStyle = ReferenceStyle.A1;

                                        if (canUpdateSheetDataModel && info.LinkRow == modelRow && info.LinkColumn == c)
                                        {
                                            targetModel.ReferenceStyle = range.ReferenceStyle;
                                            targetModel.SetFormula(modelRow, c, info.Formula);
                                            if (String.IsNullOrEmpty(info.Formula))
                                                rowHeaderModel.SetValue(modelRow, c, info.Value);
                                            targetModel.ReferenceStyle = ReferenceStyle.A1;
                                        }
                                        else
                                        {
                                            targetModel.SetFormula(modelRow, c, info.GetLinkString());
                                        }

                                        targetModel.ReferenceStyle = oldStyle;
                                    }
                                }
                                else if (r < rowHeaderModel.RowCount && c < rowHeaderModel.ColumnCount)
                                {
                                    // A null row header info inside the existing header clears the
                                    // cell. The style is removed even for partial ranges, since no
                                    // isPartial check applies here.
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        rowHeaderStyleModel.SetDirectInfo(modelRow, c, null);
                                    }

                                    if (rowHeaderModel is IExpressionSupport)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)rowHeaderModel).SetFormula(modelRow, c, null);
                                            if (canUpdateSheetDataModel)
                                                rowHeaderModel.SetValue(modelRow, c, null);
                                        }
                                    }

                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                    {
                                        // The value is cleared unless preserveFormatting applies
                                        // to a SubDefaultSheetDataModel row header.
                                        if (!preserveFormatting || !hasSubDefaultSheetDataModelRowHeader)
                                        {
                                            rowHeaderModel.SetValue(modelRow, c, null);
                                        }
                                    }

                                    // The tag, note and span are cleared with All, matching the
                                    // column header's clearing branch.
                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        rowHeaderModel.SetTag(modelRow, c, null);
                                        rowHeaderModel.SetNote(modelRow, c, null);
                                        if (!hasRowHeaderSpanModel)
                                        {
                                            rowHeaderSpanModel.Remove(modelRow, c);
                                        }
                                    }

                                    if (rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)rowHeaderModel).SetFormula(modelRow, c, null);
                                        if (canUpdateSheetDataModel)
                                            rowHeaderModel.SetValue(modelRow, c, null);
                                    }
                                }
                            }
                        }

                        // Row-header-wide settings are copied only when columns are whole too,
                        // that is, a whole-sheet paste.
                        if (wholeColumns)
                        {
                            // As for the column header, a SubDefaultSheetDataModel row header
                            // skips axis-level formulas and links.
                            SubDefaultSheetDataModel m_subDataModel = rowHeaderModel as SubDefaultSheetDataModel;

                            if (!range.isPartial)
                            {
                                if (!(preserveFormatting && hasSubDefaultSheetDataModelRowHeader))
                                {
                                    // For full ranges the row header's default style and
                                    // alternating styles are replaced. Without clipboard
                                    // alternating styles it resets to two empty slots.
                                    rowHeaderStyleModel.SetDirectInfo(-1, -1, range.RowHeader.DefaultStyle);
                                    if (range.RowHeader.AltRowStyles != null)
                                    {
                                        StyleInfo[] st = range.RowHeader.AltRowStyles;
                                        rowHeaderStyleModel.AltRowCount = st.Length;
                                        for (int i = 0; i < st.Length; i++)
                                        {
                                            rowHeaderStyleModel.SetDirectAltRowInfo(i, st[i]);
                                        }
                                    }
                                    else
                                    {
                                        rowHeaderStyleModel.AltRowCount = 2;
                                        rowHeaderStyleModel.SetDirectAltRowInfo(0, null);
                                        rowHeaderStyleModel.SetDirectAltRowInfo(1, null);
                                    }
                                }
                            }

                            // The sheet's RowCount could rise to the clipboard's row-setting count
                            // only through canAddRows. The loop covers rows present in both.
                            if (range.RowHeader.RowSettings != null)
                            {
                                if (canAddRows && RowCount < range.RowHeader.RowSettings.RowCount)
                                {
                                    RowCount = range.RowHeader.RowSettings.RowCount;
                                }

                                for (int r = 0; r < RowCount && r < range.RowHeader.RowCount; r++)
                                {
                                    CellInfo info = range.RowHeader.RowSettings[r, 0];
                                    if (info != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!range.isPartial)
                                            {
                                                if (!(preserveFormatting && hasSubDefaultSheetDataModelRowHeader))
                                                {
                                                    rowHeaderStyleModel.SetDirectInfo(r, -1, info.Style);
                                                }
                                            }
                                        }

                                        // The row-level header formula is written in the clipboard
                                        // header's reference style, and parse failures are
                                        // swallowed.
                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ReferenceStyle oldRefStyle = ((IExpressionSupport)rowHeaderModel).ReferenceStyle;
                                                ((IExpressionSupport)rowHeaderModel).ReferenceStyle = range.RowHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)rowHeaderModel).SetFormula(r, -1, info.Formula);
                                                    if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) && 
                                                        (option == ClipboardPasteOptions.All || !(rowHeaderModel is SubDefaultSheetDataModel)))
                                                        rowHeaderModel.SetValue(r, -1, info.Value);
                                                }
                                                catch (ParseException)
                                                {
                                                }

                                                ((IExpressionSupport)rowHeaderModel).ReferenceStyle = oldRefStyle;
                                            }
                                        }

                                        // Row-level tags and notes come along with All.
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            rowHeaderModel.SetTag(r, -1, info.Tag);
                                            rowHeaderModel.SetNote(r, -1, info.Note);
                                        }

                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport targetModel = (IExpressionSupport)rowHeaderModel;
                                            ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                            targetModel.ReferenceStyle = ReferenceStyle.A1;

                                            // A header row link restores the source when it points
                                            // at the same row (LinkColumn -1) during an undo
                                            // replay.
                                            if (canUpdateSheetDataModel && info.LinkRow == r && info.LinkColumn == -1)
                                            {
                                                targetModel.ReferenceStyle = range.ReferenceStyle;
                                                targetModel.SetFormula(r, -1, info.Formula);
                                                if (String.IsNullOrEmpty(info.Formula))
                                                    rowHeaderModel.SetValue(r, -1, info.Value);
                                                targetModel.ReferenceStyle = ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                targetModel.SetFormula(r, -1, info.GetLinkString());
                                            }

                                            targetModel.ReferenceStyle = oldStyle;
                                        }
                                    }
                                    else
                                    {
                                        // row header (row settings)
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            // A null row setting clears the row header row's
                                            // direct style for full ranges.
                                            if (!range.isPartial)
                                            {
                                                rowHeaderStyleModel.SetDirectInfo(r, -1, null);
                                            }
                                        }

                                        //verify this is a formula model
                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport)
                                        {
                                            // The row-level formula is cleared, and the value only
                                            // under undo replays.
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)rowHeaderModel).SetFormula(r, -1, null);
                                                if (canUpdateSheetDataModel)
                                                    rowHeaderModel.SetValue(r, -1, null);
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            rowHeaderModel.SetTag(r, -1, null);
                                            rowHeaderModel.SetNote(r, -1, null);
                                        }

                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)rowHeaderModel).SetFormula(r, -1, null);
                                            if (canUpdateSheetDataModel)
                                                rowHeaderModel.SetValue(r, -1, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No row settings: every existing row header row has its axis
                                // settings cleared. The style clear respects preserveFormatting
                                // for SubDefaultSheetDataModel headers.
                                for (int r = 0; r < rowHeaderModel.RowCount; r++)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        if (!range.isPartial)
                                        {
                                            if (!(preserveFormatting && hasSubDefaultSheetDataModelRowHeader))
                                            {
                                                rowHeaderStyleModel.SetDirectInfo(r, -1, null);
                                            }
                                        }
                                    }

                                    if (m_subDataModel == null && rowHeaderModel is IExpressionSupport)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                        {
                                            ((IExpressionSupport)rowHeaderModel).SetFormula(r, -1, null);
                                            if (canUpdateSheetDataModel)
                                                rowHeaderModel.SetValue(r, -1, null);
                                        }
                                    }

                                    if (option == ClipboardPasteOptions.All)
                                    {
                                        rowHeaderModel.SetTag(r, -1, null);
                                        rowHeaderModel.SetNote(r, -1, null);
                                    }

                                    if (m_subDataModel == null && rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                    {
                                        ((IExpressionSupport)rowHeaderModel).SetFormula(r, -1, null);
                                        if (canUpdateSheetDataModel)
                                            rowHeaderModel.SetValue(r, -1, null);
                                    }
                                }
                            }

                            if (range.RowHeader.ColumnSettings != null)
                            {
                                // The row header column count becomes exactly the clipboard's
                                // column-setting count, which can shrink it. Example: 3 header
                                // columns and a clipboard with 2 leave 2.
                                rowHeaderModel.ColumnCount = range.RowHeader.ColumnSettings.ColumnCount;
                                for (int c = 0; c < rowHeaderModel.ColumnCount; c++)
                                {
                                    CellInfo info = range.RowHeader.ColumnSettings[0, c];
                                    if (info != null)
                                    {
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!range.isPartial)
                                            {
                                                if (!(preserveFormatting && hasSubDefaultSheetDataModelRowHeader))
                                                {
                                                    rowHeaderStyleModel.SetDirectInfo(-1, c, info.Style);
                                                }
                                            }
                                        }

                                        // Column-level row header formulas are written in the
                                        // clipboard header's reference style. Values are restored
                                        // only in Formulas undo replays on headers that are not
                                        // SubDefaultSheetDataModel.
                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ReferenceStyle oldRefStyle = ((IExpressionSupport)rowHeaderModel).ReferenceStyle;
                                                ((IExpressionSupport)rowHeaderModel).ReferenceStyle = range.RowHeader.ReferenceStyle;
                                                try
                                                {
                                                    ((IExpressionSupport)rowHeaderModel).SetFormula(-1, c, info.Formula);
                                                    if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) &&
                                                        (option == ClipboardPasteOptions.All || !(rowHeaderModel is SubDefaultSheetDataModel)))
                                                        rowHeaderModel.SetValue(-1, c, info.Value);
                                                }
                                                catch (ParseException)
                                                {
                                                }

                                                ((IExpressionSupport)rowHeaderModel).ReferenceStyle = oldRefStyle;
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            rowHeaderModel.SetTag(-1, c, info.Tag);
                                            rowHeaderModel.SetNote(-1, c, info.Note);
                                        }

                                        // A column-level link restores the source when it points
                                        // at the same header column (LinkRow -1).
                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            IExpressionSupport targetModel = (IExpressionSupport)rowHeaderModel;
                                            ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                            targetModel.ReferenceStyle = ReferenceStyle.A1;

                                            if (canUpdateSheetDataModel && info.LinkRow == -1 && info.LinkColumn == c)
                                            {
                                                targetModel.ReferenceStyle = range.ReferenceStyle;
                                                targetModel.SetFormula(-1, c, info.Formula);
                                                if (String.IsNullOrEmpty(info.Formula))
                                                    rowHeaderModel.SetValue(-1, c, info.Value);
                                                targetModel.ReferenceStyle = ReferenceStyle.A1;
                                            }
                                            else
                                            {
                                                targetModel.SetFormula(-1, c, info.GetLinkString());
                                            }

                                            targetModel.ReferenceStyle = oldStyle;
                                        }
                                    }
                                    else
                                    {
                                        // A null column setting clears the row header column's
                                        // style, formula, tag, note and link according to option.
                                        if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                        {
                                            if (!range.isPartial)
                                            {
                                                rowHeaderStyleModel.SetDirectInfo(-1, c, null);
                                            }
                                        }

                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport)
                                        {
                                            if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                            {
                                                ((IExpressionSupport)rowHeaderModel).SetFormula(-1, c, null);
                                                if (canUpdateSheetDataModel)
                                                    rowHeaderModel.SetValue(-1, c, null);
                                            }
                                        }

                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            rowHeaderModel.SetTag(-1, c, null);
                                            rowHeaderModel.SetNote(-1, c, null);
                                        }

                                        if (m_subDataModel == null && rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                        {
                                            ((IExpressionSupport)rowHeaderModel).SetFormula(-1, c, null);
                                            if (canUpdateSheetDataModel)
                                                rowHeaderModel.SetValue(-1, c, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No column settings: the row header is emptied (ColumnCount 0),
                                // and then the axis settings at header column 0 are cleared.
                                rowHeaderModel.ColumnCount = 0;

                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!range.isPartial)
                                    {
                                        rowHeaderStyleModel.SetDirectInfo(-1, 0, null);
                                    }
                                }

                                if (m_subDataModel == null && rowHeaderModel is IExpressionSupport)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        ((IExpressionSupport)rowHeaderModel).SetFormula(-1, 0, null);
                                        if (canUpdateSheetDataModel)
                                            rowHeaderModel.SetValue(-1, 0, null);
                                    }
                                }

                                if (option == ClipboardPasteOptions.All)
                                {
                                    rowHeaderModel.SetTag(-1, 0, null);
                                    rowHeaderModel.SetNote(-1, 0, null);
                                }

                                if (m_subDataModel == null && rowHeaderModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                {
                                    ((IExpressionSupport)rowHeaderModel).SetFormula(-1, 0, null);
                                    if (canUpdateSheetDataModel)
                                        rowHeaderModel.SetValue(-1, 0, null);
                                }
                            }
                        }
                    }
                }
                #endregion

                // In a whole-sheet paste the footer corner style is replaced with a clone of the
                // clipboard's. The sheet then does not hold the clipboard's StyleInfo instance.
                if (wholeRows && isColumnFooter)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        if (!range.isPartial && range.ColumnFooterSheetCornerStyleInfo != null)
                        {
                            ColumnFooterSheetCornerStyle = (StyleInfo)range.ColumnFooterSheetCornerStyleInfo.Clone();
                        }
                    }
                }

                // The sheet corner is pasted only for whole-sheet pastes where the clipboard
                // carries a corner.
                if (wholeRows && wholeColumns && range.SheetCorner != null)
                {
                    // Unlike the other loops, RowCount is raised without any canAdd flag when the
                    // corner reaches past it. modelRow is the view row, with no mapping.
                    for (int r = row; r - row < range.SheetCorner.RowCount && r < row + rowCount; r++)
                    {
                        if (r >= RowCount)
                        {
                            RowCount = r + 1;
                        }

                        int modelRow = r;
                        for (int c = 0; c < range.SheetCorner.ColumnCount && c < cornerModel.ColumnCount; c++)
                        {
                            // Corner cells read and write styles through FilterStyleModel, with
                            // the usual alternating slot, protection skip and values-only skip.
                            FilterStyleModel.GetCompositeInfo(modelRow, c, r % FilterStyleModel.AltRowCount, activeCellStyleInfo);
                            if (activeCellStyleInfo.Locked && Protect) continue;

                            if (option == ClipboardPasteOptions.Values && (activeCellStyleInfo.CellType is IStaticSupport && ((IStaticSupport)activeCellStyleInfo.CellType).Static || activeCellStyleInfo.CellType is IReadOnlySupport && ((IReadOnlySupport)activeCellStyleInfo.CellType).ReadOnly))
                            {
                                continue;
                            }

                            CellInfo info = range.SheetCorner[r - row, c];
                            if (info != null)
                            {
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (!range.isPartial)
                                    {
                                        // Corner styles are copied for full ranges with a
                                        // formatting option.
                                        FilterStyleModel.SetDirectInfo(modelRow, c, info.Style);
                                    }
                                }
                                if (cornerModel is IExpressionSupport)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        // The corner formula is written in the corner's clipboard
                                        // reference style. A ParseException stores the text
                                        // through SetText, and an undo replay with no formula
                                        // restores the value.
                                        ReferenceStyle oldRefStyle = ((IExpressionSupport)cornerModel).ReferenceStyle;
                                        ((IExpressionSupport)cornerModel).ReferenceStyle = range.SheetCorner.ReferenceStyle;
                                        try
                                        {
                                            ((IExpressionSupport)cornerModel).SetFormula(modelRow, c, info.Formula);
                                            if (canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula))
                                                cornerModel.SetValue(modelRow, c, info.Value);
                                        }
                                        catch (ParseException)
                                        {
                                            // users need to modify the formula to fit the current global setting
                                            SetText(modelRow, c, info.Formula);
                                        }
                                        ((IExpressionSupport)cornerModel).ReferenceStyle = oldRefStyle;
                                    }
                                }

                                // Corner values are written in an empty catch, so a rejected value
                                // is skipped without notice.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                {
                                    try
                                    {
                                        cornerModel.SetValue(modelRow, c, info.Value);
                                    }
                                    catch { }
                                }

                                // With All, the tag and note are copied, and the corner span in
                                // extraSpanModelD is removed and then re-added when it is not 1x1.
                                if (option == ClipboardPasteOptions.All)
                                {
                                    cornerModel.SetTag(modelRow, c, info.Tag);
                                    cornerModel.SetNote(modelRow, c, info.Note);
                                    extraSpanModelD.Remove(modelRow, c);

                                    if (info.RowSpan != 1 || info.ColumnSpan != 1)
                                    {
                                        extraSpanModelD.Add(modelRow, c, info.RowSpan, info.ColumnSpan);
                                    }
                                }

                                // A corner link follows the same self-link rule, comparing LinkRow
                                // and LinkColumn with the corner cell.
                                if (cornerModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                {
                                    IExpressionSupport targetModel = (IExpressionSupport)cornerModel;
                                    ReferenceStyle oldStyle = targetModel.ReferenceStyle;
                                    targetModel.ReferenceStyle = ReferenceStyle.A1;

                                    if (canUpdateSheetDataModel && info.LinkRow == modelRow && info.LinkColumn == c)
                                    {
                                        targetModel.ReferenceStyle = range.ReferenceStyle;
                                        targetModel.SetFormula(modelRow, c, info.Formula);
                                        if (String.IsNullOrEmpty(info.Formula))
                                            cornerModel.SetValue(modelRow, c, info.Value);
                                        targetModel.ReferenceStyle = ReferenceStyle.A1;
                                    }
                                    else
                                    {
                                        targetModel.SetFormula(modelRow, c, info.GetLinkString());
                                    }

                                    targetModel.ReferenceStyle = oldStyle;
                                }
                            }
                            else if (r < cornerModel.RowCount && c < cornerModel.ColumnCount)
                            {
                                // A null corner info inside the corner model clears its style,
                                // value, tag, note, span and link according to option.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    FilterStyleModel.SetDirectInfo(modelRow, c, null);
                                }

                                if (rowHeaderModel is IExpressionSupport)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                    {
                                        ((IExpressionSupport)cornerModel).SetFormula(modelRow, c, null);
                                        if (canUpdateSheetDataModel && info != null)
                                            cornerModel.SetValue(modelRow, c, info.Value);
                                    }
                                }

                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                {
                                    cornerModel.SetValue(modelRow, c, null);
                                }

                                if (option == ClipboardPasteOptions.All)
                                {
                                    cornerModel.SetTag(modelRow, c, null);
                                    cornerModel.SetNote(modelRow, c, null);
                                    extraSpanModelD.Remove(modelRow, c);
                                }

                                if (cornerModel is IExpressionSupport && option == ClipboardPasteOptions.AsLink)
                                {
                                    ((IExpressionSupport)cornerModel).SetFormula(modelRow, c, null);
                                    if (canUpdateSheetDataModel && info != null)
                                        cornerModel.SetValue(modelRow, c, info.Value);
                                }
                            }
                        }
                    }

                    // For full ranges, corner-wide settings follow the cell pass: the default
                    // style, then the row and column counts with their styles, then the
                    // alternating slots.
                    if (!range.isPartial)
                    {
                        FilterStyleModel.SetDirectInfo(-1, -1, range.SheetCorner.DefaultStyle);
                        if (range.SheetCorner.RowSettings != null)
                        {
                            // The corner row count becomes the clipboard's row-setting count. Each
                            // non-null row setting supplies that row's direct style.
                            cornerModel.RowCount = range.SheetCorner.RowSettings.RowCount;
                            for (int r = 0; r < range.SheetCorner.RowCount; r++)
                            {
                                if (range.SheetCorner.RowSettings[r, 0] != null)
                                {
                                    FilterStyleModel.SetDirectInfo(r, -1, range.SheetCorner.RowSettings[r, 0].Style);
                                }
                            }
                        }
                        else
                        {
                            // Without row settings the corner is reset to a single row, and no row
                            // styles are set. A missing ColumnSettings likewise leaves a single
                            // column.
                            cornerModel.RowCount = 1;
                        }

                        if (range.SheetCorner.ColumnSettings != null)
                        {
                            cornerModel.ColumnCount = range.SheetCorner.ColumnSettings.ColumnCount;
                            for (int c = 0; c < range.SheetCorner.ColumnCount; c++)
                            {
                                if (range.SheetCorner.ColumnSettings[0, c] != null)
                                {
                                    FilterStyleModel.SetDirectInfo(-1, c, range.SheetCorner.ColumnSettings[0, c].Style);
                                }
                            }
                        }
                        else
                        {
                            cornerModel.ColumnCount = 1;
                        }

                        // Corner alternating styles are copied, or reset to two empty slots.
                        if (range.SheetCorner.AltRowStyles != null)
                        {
                            StyleInfo[] st = range.SheetCorner.AltRowStyles;
                            FilterStyleModel.AltRowCount = st.Length;
                            for (int i = 0; i < st.Length; i++)
                            {
                                FilterStyleModel.SetDirectAltRowInfo(i, st[i]);
                            }
                        }
                        else
                        {
                            FilterStyleModel.AltRowCount = 2;
                            FilterStyleModel.SetDirectAltRowInfo(0, null);
                            FilterStyleModel.SetDirectAltRowInfo(1, null);
                        }
                    }
                }

                // The body's alternating row styles change only in a whole-sheet paste where the
                // clipboard also carries both headers.
                if (wholeRows
                    && range.RowHeader != null
                    && wholeColumns && range.ColumnHeader != null)
                {
                    // This runs when the clipboard has alternating styles, or when it has none but
                    // the sheet does, in which case they are reset. Example: a clipboard without
                    // them on a sheet with AlternatingRows leaves two empty slots.
                    if (range.AltRowStyles != null || (range.AltRowStyles == null && AlternatingRows != null))
                    {
                        if ((option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting))
                        {
                            if (!range.isPartial)
                            {
                                if (range.AltRowStyles != null)
                                {
                                    styleModel.AltRowCount = range.AltRowStyles.Length;
                                    for (int i = 0; i < range.AltRowStyles.Length; i++)
                                    {
                                        styleModel.SetDirectAltRowInfo(i, range.AltRowStyles[i]);
                                    }
                                }
                                else
                                {
                                    styleModel.AltRowCount = 2;
                                    styleModel.SetDirectAltRowInfo(0, null);
                                    styleModel.SetDirectAltRowInfo(1, null);
                                }
                            }
                        }
                    }
                }

                // top2 and left2 are the normalized start (0 for a whole axis). Body cells are
                // indexed from them, while top and left keep the -1 sentinels.
                int top2 = row;
                int left2 = col;
                
                // Body cells are pasted unless the call targets a row or column header.
                if (!isRowHeader && !isColumnHeader)
                {
                    // oldCellStyles is shared by every CheckAndCopyCustomName call in this pass,
                    // so state collected for one cell is visible to later cells.
                    Hashtable oldCellStyles = new Hashtable();
                    // For All or Formulas, array formulas in the destination are cleared before
                    // any body formula is written.
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                    {
                        worksheet.ClearAllArrayFormulaInRange(row, col, rowCount, colCount, false, false);
                    }

                    ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
                    ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine.StrictR1C1Boundary();
                    // The two formula engine calls above set invariant culture and strict R1C1
                    // bounds for parsing clipboard formulas. cultureChanged makes the finally
                    // block undo both, even when a later step throws.
                    cultureChanged = true;
                    GroupStyleModel groupStyleModel = styleModel as GroupStyleModel;
                    bool hasGroupStyleModel = groupStyleModel != null;
                    // styleModelR picks the worksheet style model used for locking and cell types.
                    // It is the group model's target when targetted, null for an untargetted group
                    // model, or the style model itself when it is a WorksheetStyleModel.
                    WorksheetStyleModel styleModelR = hasGroupStyleModel ? groupStyleModel.IsTargetted() ? groupStyleModel.Target as WorksheetStyleModel : null : styleModel as WorksheetStyleModel;
                    // Example: row 4, rowCount 3 and a 10-row clipboard visit rows 4 to 6. A 2-row
                    // clipboard stops after row 5.
                    for (int r = top2; r - top2 < range.RowCount && (canAddRows || r < RowCount && r < top2 + rowCount); r++)
                    {
                        if (canAddRows && r >= RowCount)
                        {
                            RowCount = r + 1;
                        }

                        int modelRow = GetModelRowFromViewRow(r);
                        // A view row without a model row ends the whole body pass, not just this
                        // row.
                        if (modelRow == -1)
                        {
                            break;
                        }
                        for (int c = left2; c - left2 < range.ColumnCount && (canAddColumns || c < ColumnCount && c < left2 + colCount); c++)
                        {
                            // hasFormulaBeenSet is reset for every cell. It stops the values step
                            // from overwriting a formula set just before.
                            bool hasFormulaBeenSet = false;
                            if (canAddColumns && c >= ColumnCount)
                            {
                                ColumnCount = c + 1;
                            }

                            int modelCol = GetModelColumnFromViewColumn(c);

                            ICellType refCellType = null;
                            if (styleModelR != null)
                            {
                                // Group style models translate the indexes through
                                // GetGroupIndexes, so copies are used to keep modelRow and
                                // modelCol intact for later calls.
                                int modelRowCopy = modelRow;
                                int modelColCopy = modelCol;
                                if (hasGroupStyleModel)
                                {
                                    groupStyleModel.GetGroupIndexes(ref modelRowCopy, ref modelColCopy);
                                }
                                // The worksheet composite style supplies the editor, the locked
                                // state (read with the flatten flag) and the cell type. A locked
                                // cell on a protected sheet is skipped.
                                GrapeCity.Spreadsheet.StyleFormat styleFormat = styleModelR.GetCompositeStyleFormat(modelRowCopy, modelColCopy, -1, false, false);
                                editor = StyleBridge.GetEditor(ref styleFormat);
                                if (Protect && StyleBridge.IsLocked(ref styleFormat, flattenStyleInRange)) continue;
                                refCellType = StyleBridge.GetCellType(ref styleFormat);
                            }
                            else
                            {
                                // Without a worksheet style model, the composite style with the
                                // alternating slot r modulo AltRowCount supplies the lock state
                                // and cell type.
                                styleModel.GetCompositeInfo(modelRow, modelCol, r % styleModel.AltRowCount, activeCellStyleInfo);
                                if (activeCellStyleInfo.Locked && Protect) continue;
                                refCellType = activeCellStyleInfo.CellType;
                            }
                            // A values-only paste skips cells whose current cell type is static or
                            // read-only.
                            if (option == ClipboardPasteOptions.Values && (refCellType is IStaticSupport && ((IStaticSupport)refCellType).Static || 
                                refCellType is IReadOnlySupport && ((IReadOnlySupport)refCellType).ReadOnly))
                            {
                                continue;
                            }

                            // A column with no model index ends this row's columns. EndEditOnPaste
                            // still runs for the row.
                            if (modelCol == -1)
                            {
                                break;
                            }

                            // The clipboard cell sits at the view offset. Example: view cell (6,4)
                            // with top2 4 and left2 3 reads clipboard cell [2,1].
                            CellInfo info = range[r - top2, c - left2];
                            if (info != null)
                            {
                                // isSetValue is set when the cell lies in a visible table header
                                // row within that table's columns. Those cells receive the
                                // clipboard's formatted value instead of its raw value.
                                bool isSetValue = false;
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                {
                                    if (tableViews != null && tableViews.Count > 0)
                                    {
                                        foreach (var tableView in tableViews)
                                        {
                                            if (tableView.HeaderRowVisible && r == tableView.HeaderRowIndex
                                                && c >= tableView.FirstColumnIndex && c <= tableView.LastColumnIndex)
                                            {
                                                isSetValue = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                
                                // Formulas are parsed in the clipboard's reference style. The
                                // sheet's ReferenceStyle is switched for this step and restored in
                                // finally, even after a ParseException.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                {
                                    ReferenceStyle oldRefStyle = ReferenceStyle;
                                    ReferenceStyle = range.ReferenceStyle;
                                    try
                                    {
                                        // Aggregation-capable data models take a non-None
                                        // aggregation type instead of a formula, using view
                                        // indexes. Otherwise the formula is set unless preserved
                                        // on a worksheet-backed model.
                                        if (dataModel is IAggregationSupport)
                                        {
                                            if (info.AggregationType != AggregationType.None)
                                            {
                                                ((IAggregationSupport)dataModel).SetCellAggregationType(r, c, info.AggregationType);
                                            }
                                            else
                                            {
                                                if (!preserveFormulas || !hasWorksheetDataModel)
                                                {
                                                    SetFormula(r, c, info.Formula);
                                                }
                                                hasFormulaBeenSet = !string.IsNullOrEmpty(info.Formula);
                                            }
                                        }
                                        else if (!preserveFormulas || !hasWorksheetDataModel)
                                        {
                                            SetFormula(r, c, info.Formula);
                                            hasFormulaBeenSet = !string.IsNullOrEmpty(info.Formula);
                                            // When the source sheet is found by name, names used
                                            // by the pasted formula are carried over: worksheet to
                                            // worksheet through
                                            // CreateCustomNameWhenClipBoardPaste, or for enhanced
                                            // name-support models through model-scope custom
                                            // names.
                                            SheetView m_sheetViewCopying = GetFirstOwner().Sheets.Find(info.SheetName);
                                            if (m_sheetViewCopying != null)
                                            {
                                                var dm = m_sheetViewCopying.dataModel;
                                                if (dm is WorksheetDataModel && dataModel is WorksheetDataModel)
                                                {
                                                    worksheet.CreateCustomNameWhenClipBoardPaste(r, c, (GrapeCity.Spreadsheet.Worksheet)m_sheetViewCopying.worksheet);
                                                }
                                                else if (dataModel is IExpressionSupport && dataModel is ICustomNameSupport && dataModel is IEnhancedCustomNameSupport 
                                                    && dm is IExpressionSupport && dm is IEnhancedCustomNameSupport)
                                                {
                                                    // The as-cast yields a name only when the cell's
                                                    // whole expression is a single name reference.
                                                    // Formulas containing a name inside a larger
                                                    // expression are not handled here.
                                                    FarPoint.CalcEngine.NameExpression name = ((IExpressionSupport)dataModel).GetExpression(r, c) as FarPoint.CalcEngine.NameExpression;
                                                    if (name != null)
                                                    {
                                                        ICustomNameSupport support = dataModel as ICustomNameSupport;
                                                        FarPoint.CalcEngine.Expression customName = support.GetCustomName(name.Name);
                                                        // A source model-scope name is added only when the
                                                        // name is defined in neither scope of this data
                                                        // model, so existing names are never replaced.
                                                        if (customName == null && ((IEnhancedCustomNameSupport)dataModel).GetModelScopeCustomName(name.Name) == null)
                                                        {
                                                            FarPoint.CalcEngine.Expression modelScopeExp = ((IEnhancedCustomNameSupport)dm).GetModelScopeCustomName(name.Name);
                                                            if(modelScopeExp != null)
                                                            {
                                                                Parser parser = new Parser();
                                                                // The source expression is rebound with both models
                                                                // passed to RebindExternalExpression, then added
                                                                // under the same name.
                                                                FarPoint.CalcEngine.Expression newScopeExp = parser.RebindExternalExpression(modelScopeExp, dataModel, dm);
                                                                ((IEnhancedCustomNameSupport)dataModel).AddModelScopeCustomName(name.Name, newScopeExp, String.Empty);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // The cached value is restored only for an undo replay (so
                                        // the option is Formulas), with an empty clipboard
                                        // formula, no formula set and no preserveFormatting.
                                        if (!preserveFormatting && !hasFormulaBeenSet && canUpdateSheetDataModel && String.IsNullOrEmpty(info.Formula) &&
                                            (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas || !(dataModel is WorksheetDataModel)))
                                            SetValue(r, c, info.Value, false);
                                    }
                                    catch (ParseException)
                                    {
                                        // users need to modify the formula to fit the current global setting
                                        SetText(r, c, info.Formula);
                                    }
                                    finally
                                    {
                                        ReferenceStyle = oldRefStyle;
                                    }
                                }

                                // Values step: any exception thrown inside it, including those
                                // thrown deliberately below, is turned into an invalid-cell-data
                                // event on the focused view.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                {
                                    try
                                    {
                                        // With All, the value goes through SetValueInternal unless
                                        // a formula was set or a preserve flag applies. Table
                                        // header cells use the formatted value when the raw value
                                        // is not null.
                                        if (option == ClipboardPasteOptions.All)
                                        {
                                            if ((!preserveFormulas || !hasWorksheetDataModel) 
                                                && !preserveFormatting && !hasFormulaBeenSet && (!preserveFormulas || !hasWorksheetDataModel))
                                            {
                                                if (isSetValue && info.Value != null)
                                                {
                                                    SetValueInternal(r, c, info.FormattedValue, false, false);
                                                }
                                                else
                                                {
                                                    SetValueInternal(r, c, info.Value, false, false);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Values-only pastes check the clipboard value against
                                            // the destination's current cell type before writing.
                                            // refStyle is read with view indexes and alternating
                                            // slot 0.
                                            StyleInfo refStyle = new StyleInfo();
                                            refStyle = StyleModel.GetCompositeInfo(r, c, 0, refStyle);
                                            // For text cells, a rejected string is parsed and
                                            // stored through the editor, and then a plain
                                            // Exception is thrown, which the catch turns into the
                                            // invalid-data event.
                                            if (refStyle.CellType is TextCellType && !refStyle.CellType.IsValid(info.Value) && info.Value is string)
                                            {
                                                object parsedValue = ((TextCellType)refStyle.CellType).Parse((string)info.Value);
                                                if (!preserveFormatting && !hasFormulaBeenSet)
                                                {
                                                    SetValueWithEditor(r, c, parsedValue, true, editor);
                                                }
                                                throw new Exception();
                                            }
                                            // For any other cell type, a non-null value the type
                                            // rejects raises the event without writing anything.
                                            if (info.Value != null && refStyle.CellType != null && !refStyle.CellType.IsValid(info.Value))
                                            {
                                                throw new Exception();
                                            }
                                            if (!hasFormulaBeenSet)
                                            {
                                                bool formulaHandled = false;
                                                // An undo replay of a values paste on a
                                                // WorksheetDataModel re-applies the source formula
                                                // in the clipboard's reference style instead of
                                                // writing the cached value.
                                                if (canUpdateSheetDataModel && option == ClipboardPasteOptions.Values && !String.IsNullOrEmpty(info.Formula))
                                                {
                                                    var dm = dataModel;
                                                    WorksheetDataModel defaultDm = dm as WorksheetDataModel;
                                                    if (defaultDm != null)
                                                    {
                                                        formulaHandled = true;
                                                        if (!preserveFormulas || !hasWorksheetDataModel)
                                                        {
                                                            ReferenceStyle refStyle1 = ((IExpressionSupport)dataModel).ReferenceStyle;
                                                            ((IExpressionSupport)defaultDm).ReferenceStyle = range.ReferenceStyle;
                                                            try
                                                            {
                                                                SetFormula(r, c, info.Formula);
                                                            }
                                                            finally
                                                            {
                                                                ((IExpressionSupport)dataModel).ReferenceStyle = refStyle1;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Otherwise the value is written through the editor
                                                // taken from the style. Table header cells use the
                                                // formatted value unless preserveFormatting is set.
                                                if (!formulaHandled)
                                                {
                                                    if (!preserveFormatting && isSetValue && info.Value != null)
                                                    {
                                                        SetValueWithEditor(r, c, info.FormattedValue, true, editor);
                                                    }
                                                    else
                                                    {
                                                        SetValueWithEditor(r, c, info.Value, true, editor);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // The event goes to the first view whose owner contains
                                        // focus. With no focused view nothing is raised, and the
                                        // cell keeps whatever was written before the exception.
                                        SpreadView sv = null;
                                        foreach (SpreadView item in spreadViews)
                                        {
                                            if (item.Owner.ContainsFocus)
                                            {
                                                sv = item;
                                                break;
                                            }
                                        }
                                        // If the detailed Fire overload returns false, the shorter
                                        // overload is raised as well for the same cell.
                                        if (sv != null && !sv.Owner.Fire(sv, true, EditError.InvalidCellData, r, c, "Invalid value.", ex, false))
                                        {
                                            sv.Owner.Fire(sv, EditError.InvalidCellData, r, c);
                                        }
                                    }
                                }

                                // The cell's style, parse format, aggregation format and
                                // conditional formats are replaced only for full ranges with a
                                // formatting option.
                                if (!range.isPartial)
                                {
                                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                    {
                                        pasteStyleInfo = info.Style;
                                        // Unless keepLocked is set, Locked=true in the pasted
                                        // style is reset. A cell whose row or column is locked
                                        // gets an explicit Locked=false.
                                        if (!keepLocked)
                                        {
                                            if (pasteStyleInfo != null && pasteStyleInfo.IsLockedSet() && pasteStyleInfo.Locked)
                                            {
                                                pasteStyleInfo.ResetLocked();
                                            }

                                            if (Rows[r].Locked || Columns[c].Locked)
                                            {
                                                if (pasteStyleInfo == null)
                                                {
                                                    pasteStyleInfo = new StyleInfo();
                                                }

                                                pasteStyleInfo.Locked = false;
                                            }
                                        }

                                        if (!preserveFormatting)
                                        {
                                            // The style is set with view indexes and the parse
                                            // format with model indexes. A cell still reading
                                            // locked on a protected sheet is unlocked.
                                            SetStyleInfo(r, c, pasteStyleInfo);
                                            if (!keepLocked && Protect && pasteStyleInfo != null && pasteStyleInfo.Locked)
                                            {
                                                Cells[r, c].Locked = false;
                                            }
                                            if (StyleModel is IParseFormatSupport)
                                            {
                                                IParseFormatSupport isupport = (IParseFormatSupport)StyleModel;
                                                isupport.SetParseFormat(modelRow, modelCol, info.FormatString, info.FormatInfo);
                                            }
                                            if (dataModel is IAggregationSupport)
                                            {
                                                ((IAggregationSupport)dataModel).SetCellAggregationFormat(r, c, info.AggregationFormatString);
                                            }
                                        }

                                        // Conditional formats from the clipboard replace the
                                        // cell's own; otherwise existing ones are cleared. This
                                        // still runs under preserveFormatting.
                                        if (styleModel is DefaultSheetStyleModel && info.ConditionalFormats != null && info.ConditionalFormats.Length > 0)
                                        {
                                            ((DefaultSheetStyleModel)styleModel).SetConditionalFormat(r, c, info.ConditionalFormats);
                                        }
                                        else
                                        {
                                            ClearConditionalFormats(r, c);
                                        }
                                    }
                                }

                                // With All, the tag, note and error text are copied. The note
                                // style, custom names and span cleanup follow for full ranges.
                                if (option == ClipboardPasteOptions.All)
                                {
                                    SetTag(r, c, info.Tag);
                                    SetNote(r, c, info.Note);
                                    IErrorTextSupport support = dataModel as IErrorTextSupport;
                                    if (support != null)
                                    {
                                        support.SetCellErrorText(modelRow, modelCol, info.ErrorText);
                                    }

                                    // A sticky note style is applied first, and the cell's direct
                                    // style is then written again so the pasted style stays in
                                    // place.
                                    if (info.NoteStyleInfo != null && !range.isPartial)
                                    {
                                        SetStickyNoteStyleInfo(r, c, info.NoteStyleInfo);
                                        if (info.Style != null && !preserveFormatting)
                                        {
                                            StyleModel.SetDirectInfo(r, c, info.Style);
                                        }
                                    }

                                    if (!preserveFormatting && !range.isPartial)
                                    {
                                        // Custom names are copied in the clipboard's reference
                                        // style, and the sheet's style is restored right after.
                                        ReferenceStyle oldStyle = ReferenceStyle;
                                        ReferenceStyle = range.ReferenceStyle;
                                        CheckAndCopyCustomName(r, c, info, oldCellStyles);
                                        ReferenceStyle = oldStyle;
                                    }

                                    // With an IRangeSupport span model, only a span anchored at
                                    // this cell is removed, since spans were cleared in bulk
                                    // earlier. Otherwise the span is removed unconditionally.
                                    if (hasSpanModel)
                                    {
                                        CellRange spanRange = GetSpanCell(r, c);
                                        if (spanRange != null && spanRange.Row == r && spanRange.Column == c)
                                        {
                                            RemoveSpanCell(r, c);
                                        }
                                    }
                                    else
                                        RemoveSpanCell(r, c);
                                }

                                // Spans are re-added for All or Formatting when the clipboard cell
                                // spans more than 1x1.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    if (info.RowSpan != 1 || info.ColumnSpan != 1)
                                    {
                                        AddSpanCell(r, c, info.RowSpan, info.ColumnSpan);
                                    }
                                }

                                if (option == ClipboardPasteOptions.AsLink)
                                {
                                    ReferenceStyle oldStyle = ReferenceStyle;
                                    ReferenceStyle = ReferenceStyle.A1;

                                    // A self-link during an undo replay restores the original
                                    // formula, or the value when there is none. Every other cell
                                    // becomes a link formula built in A1 style.
                                    if (canUpdateSheetDataModel && info.LinkRow == r && info.LinkColumn == c)
                                    {
                                        ReferenceStyle = range.ReferenceStyle;
                                        SetFormula(r, c, info.Formula);
                                        if (String.IsNullOrEmpty(info.Formula))
                                            SetValue(r, c, info.Value, false);
                                        ReferenceStyle = ReferenceStyle.A1;
                                    }
                                    else
                                    {
                                        SetFormula(r, c, info.GetLinkString());
                                    }

                                    ReferenceStyle = oldStyle;
                                }
                            }
                            else if (r < dataModel.RowCount && c < dataModel.ColumnCount)
                            {
                                // A null clipboard cell inside the data model clears the formula
                                // unless it is preserved on a worksheet model. The value is
                                // cleared only for non-All undo replays, and then only on models
                                // that are not a WorksheetDataModel.
                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas)
                                {
                                    if (!preserveFormulas || !(dataModel is WorksheetDataModel))
                                    {
                                        SetFormula(r, c, null);
                                        if (canUpdateSheetDataModel && (option == ClipboardPasteOptions.All || !(dataModel is WorksheetDataModel)))
                                        {
                                            SetValue(r, c, (object)null, false);
                                        }
                                    }
                                }

                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                                {
                                    // The cell's style is cleared for full ranges with a
                                    // formatting option, unless preserveFormatting is set.
                                    if (!range.isPartial && !preserveFormatting)
                                    {
                                        SetStyleInfo(r, c, null);
                                    }
                                }

                                // Cell conditional formats are cleared whatever the option or
                                // isPartial is.
                                ClearConditionalFormats(r, c);

                                if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Values)
                                {
                                    // hasFormulaBeenSet is still false in this branch, so the
                                    // value is cleared unless formatting or a worksheet formula is
                                    // preserved.
                                    if (!preserveFormatting && !hasFormulaBeenSet)
                                    {
                                        if (!preserveFormulas || !(dataModel is WorksheetDataModel))
                                        {
                                            SetValueWithEditor(r, c, null, true, editor);
                                        }
                                    }
                                }

                                if (option == ClipboardPasteOptions.All)
                                {
                                    // With All, the error text, sparkline (for full ranges), tag
                                    // and note are cleared. The span is removed when the span
                                    // model lacks IRangeSupport.
                                    SetCellErrorText(r, c, null);
                                    if (!preserveFormatting && !range.isPartial && SparklineContainer != null)
                                    {
                                        SparklineContainer.RemoveSparkline(GetModelRowFromViewRow(r), GetModelColumnFromViewColumn(c));
                                    }

                                    SetTag(r, c, null);
                                    SetNote(r, c, null);
                                    if (!hasSpanModel)
                                    {
                                        RemoveSpanCell(r, c);
                                    }
                                }

                                if (option == ClipboardPasteOptions.AsLink)
                                {
                                    // An AsLink paste of an empty source cell removes the cell's
                                    // formula, and for undo replays its value.
                                    SetFormula(r, c, null);
                                    if (!hasFormulaBeenSet && canUpdateSheetDataModel)
                                        SetValue(r, c, (object)null, false);
                                }
                            }
                        }
                        // EndEditOnPaste runs once per row after its columns, including rows whose
                        // column loop ended early.
                        EndEditOnPaste(option, modelRow, r);
                    }

                    // Array formulas are re-created for All, Formulas, or an undo replay of
                    // Values, and only when no rows or columns are mapped.
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formulas || (option == ClipboardPasteOptions.Values && canUpdateSheetDataModel))
                    {
                        if (!HasMappedRow && !HasMappedColumn)
                        {
                            var formulaEngine = ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine;
                            // The formula engine context is entered with no reference source at
                            // (0,0), in A1 mode when the clipboard used A1. ExitContext in finally
                            // always balances it.
                            formulaEngine.EnterContext((GrapeCity.CalcEngine.IReferenceSource)null, 0, 0, range.ReferenceStyle == ReferenceStyle.A1);
                            try
                            {
                                // The offset is the paste start minus the copy anchor, with -1
                                // counted as 0. Example: copied from (3,2) and pasted at (10,2)
                                // gives offset (7,0).
                                int offsetRow = (row - (range.AnchorRow == -1 ? 0 : range.AnchorRow));
                                int offsetColumn = (col - (range.AnchorColumn == -1 ? 0 : range.AnchorColumn));
                                CellRange copyRange = new CellRange(row, col, rowCount, colCount);

                                if (range.rangeReferences != null)
                                {
                                    if (!preserveFormulas || !hasWorksheetDataModel)
                                    {
                                        // Shifted arrays are clipped to the clipboard's
                                        // sourceRange when it has one, otherwise to the paste
                                        // range.
                                        CellRange changeRange = range.sourceRange ?? copyRange;
                                        foreach (var item in range.rangeReferences)
                                        {
                                            CellRange itemRange = new CellRange(item.Key);
                                            itemRange.Shift(offsetRow, offsetColumn);
                                            itemRange = itemRange.IntersectWith(changeRange);
                                            if (itemRange != null)
                                            {
                                                // The end row and column are start + count - 1. For
                                                // example, a 2x3 array at (10,2) spans rows 10-11
                                                // and columns 2-4. Exceptions in this loop are
                                                // swallowed by the catch below.
                                                SetArrayFormulaRange(itemRange.Row, itemRange.Column, itemRange.RowCount + itemRange.Row - 1, itemRange.Column + itemRange.ColumnCount - 1, item.Value, true);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception) {}
                            finally
                            {
                                formulaEngine.ExitContext();
                            }
                        }
                    }
                }
            }
            finally
            {
                // The culture and strict R1C1 bounds are restored only if the body pass changed
                // them. Header pastes never do.
                if (cultureChanged)
                {
                    ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine.UnstrictR1C1Boundary();
                    ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.Workbook).FormulaEngine.RestoreDefaultCulture();
                }
                // Range updates resume here, before the conditional formatting and validation
                // passes, which run unsuppressed.
                EndSuppressRangeUpdates();

                // Conditional formats and the data-change notification are handled only for body
                // pastes that preserve no formatting, are not pending serialization, and use a
                // data model without IGroupSupport.
                if (!preserveFormatting && !IsSerializationPending && !(dataModel is IGroupSupport) && !isColumnHeader && !isRowHeader)
                {
                    if (option == ClipboardPasteOptions.All || option == ClipboardPasteOptions.Formatting)
                    {
                        // Undo replays skip this pass, because the undo data is expected to
                        // restore formatting itself.
                        bool isUndo = (range.ClipboardBehavior & ClipboardBehavior.Undo) == ClipboardBehavior.Undo;
                        if (!isUndo)
                        {
                            // Whole-axis ranges keep -1 as both start and count. Example: a copy
                            // anchored at (-1,2) with 3 columns becomes row -1, row count -1,
                            // column 2, column count 3.
                            CellRange copyRange = new CellRange(range.AnchorRow, range.AnchorColumn, range.AnchorRow == -1 ? -1 : range.RowCount, range.AnchorColumn == -1 ? -1 : range.ColumnCount);
                            CellRange pasteRange = new CellRange(top, left, top == -1 ? -1 : rowCount, left == -1 ? -1 : colCount);
                            // The paste range is clipped to the sheet. Example: row 95 with 10
                            // rows on a 100-row sheet keeps 5 rows.
                            if (pasteRange.Row != -1 && pasteRange.Row + pasteRange.RowCount > RowCount)
                            {
                                pasteRange.RowCount = RowCount - pasteRange.Row;
                            }
                            if (pasteRange.Column != -1 && pasteRange.Column + pasteRange.ColumnCount > ColumnCount)
                            {
                                pasteRange.ColumnCount = ColumnCount - pasteRange.Column;
                            }

                            // The existing formats over the paste area are collected. Any that
                            // also appear in the clipboard by RuntimeId and intersect the copy
                            // area move to pasteFormattingsIDs instead of being cut back.
                            ConditionalFormatting[] originalFormattings = conditionalFormatting.Find(pasteRange.Row, pasteRange.Column, pasteRange.RowCount, pasteRange.ColumnCount);
                            ConditionalFormatting[] pasteFormattings = range.ConditionalFormattings;
                            bool canClearNotInCopyRangeCF = false;
                            Hashtable originalFormattingsIDs = new Hashtable();
                            Hashtable pasteFormattingsIDs = new Hashtable();
                            if (originalFormattings != null && originalFormattings.Length != 0)
                            {
                                foreach (var formatting in originalFormattings)
                                {
                                    originalFormattingsIDs.Add(formatting.RuntimeId, formatting);
                                }
                                if (pasteFormattings != null && pasteFormattings.Length != 0)
                                {
                                    foreach (var formatting in pasteFormattings)
                                    {
                                        if (originalFormattingsIDs.Contains(formatting.RuntimeId))
                                        {
                                            ConditionalFormatting temporaryFormatting = (ConditionalFormatting)originalFormattingsIDs[formatting.RuntimeId];
                                            if (temporaryFormatting.IntersectsWith(copyRange.Row, copyRange.Column, copyRange.RowCount, copyRange.ColumnCount))
                                            {
                                                pasteFormattingsIDs.Add(formatting.RuntimeId, temporaryFormatting);
                                                originalFormattingsIDs.Remove(formatting.RuntimeId);
                                            }
                                        }
                                    }
                                    // The flag is true when at least one existing format matched.
                                    // Example: 3 found and 1 matched gives 2 < 3.
                                    canClearNotInCopyRangeCF = originalFormattingsIDs.Count < originalFormattings.Length;
                                }
                            }

                            var refStyle = ReferenceStyle;
                            ReferenceStyle = range.ReferenceStyle;
                            try
                            {
                                ConditionalFormattingModel cfModel = conditionalFormatting as ConditionalFormattingModel;
                                // Each remaining existing format is removed and re-added with the
                                // paste block cut out of its ranges. If nothing is left, it
                                // disappears.
                                foreach (ConditionalFormatting formatting in originalFormattingsIDs.Values)
                                {
                                    ConditionalFormatting newFormatting = formatting.CloneFormatting(false);
                                    conditionalFormatting.Remove(formatting);
                                    //When paste formatting to other range,It's range should intersect with current sheet.
                                    List<CellRange> newRefs = CellRangeListOps.ExcludeBlockFromRanges(formatting.RangesInternal, pasteRange.Row, pasteRange.Column, pasteRange.RowCount, pasteRange.ColumnCount, RowCount, ColumnCount);
                                    if (newRefs != null && newRefs.Count != 0)
                                    {
                                        newFormatting.SetRanges(newRefs, true);
                                        // IgnoreRuntimeID is set only around AddInternal, so the
                                        // re-added clone is added without its runtime id being
                                        // checked.
                                        newFormatting.IgnoreRuntimeID = true;
                                        (conditionalFormatting as ConditionalFormattingHost).AddInternal(false, newFormatting, true);
                                        newFormatting.IgnoreRuntimeID = false;
                                    }
                                }
                                if (pasteFormattings != null && pasteFormattings.Length != 0)
                                {
                                    try
                                    {
                                        // The offsets treat -1 sentinels as 0. Example: copied at
                                        // (2,0) and pasted at (7,3) gives offset (5,3).
                                        int offsetRow = (top == -1 ? 0 : top) - (range.AnchorRow == -1 ? 0 : range.AnchorRow);
                                        int offsetCol = (left == -1 ? 0 : left) - (range.AnchorColumn == -1 ? 0 : range.AnchorColumn);
                                        bool intersected = false;
                                        if (canClearNotInCopyRangeCF)
                                        {
                                            intersected = copyRange.Intersects(pasteRange);
                                        }

                                        for (int i = 0; i < pasteFormattings.Length; i++)
                                        {
                                            ConditionalFormatting formatting = pasteFormattings[i];
                                            ConditionalFormatting newFormatting = null;
                                            // Matched formats already inside both the copy and
                                            // paste areas are left as they are. Others are split
                                            // by SplitFormattingRanges using the offset and the
                                            // intersection flag.
                                            if (pasteFormattingsIDs.Contains(formatting.RuntimeId))
                                            {
                                                formatting = (ConditionalFormatting)pasteFormattingsIDs[formatting.RuntimeId];
                                                if (formatting.IsContainedIn(copyRange.Row, copyRange.Column, copyRange.RowCount, copyRange.ColumnCount) && formatting.IsContainedIn(pasteRange.Row, pasteRange.Column, pasteRange.RowCount, pasteRange.ColumnCount))
                                                {
                                                    continue;
                                                }
                                                ConditionalFormattingModel.SplitFormattingRanges(conditionalFormatting, offsetRow, offsetCol, intersected, formatting, copyRange, pasteRange, out newFormatting, false, true, true);
                                            }
                                            else
                                            {
                                                // New formats are cloned. In A1 style their ranges
                                                // are narrowed to the copy area and the rule anchor
                                                // is moved to the new top-left, and then they are
                                                // shifted and clipped to the paste area.
                                                newFormatting = formatting.CloneFormatting(false);
                                                if (ReferenceStyle == ReferenceStyle.A1)
                                                {
                                                    GrapeCity.Spreadsheet.Reference[] oldRangeRef = formatting.RangeReferences;
                                                    List<CellRange> newRanges = new List<CellRange>();
                                                    for (int j = 0; j < oldRangeRef.Length; j++)
                                                    {
                                                        CellRange current = new CellRange(oldRangeRef[j]);
                                                        if (current.Intersects(copyRange))
                                                        {
                                                            // Example: a rule over rows 1-9 with a copy area of
                                                            // rows 3-5 keeps rows 3-5; the columns are
                                                            // intersected the same way.
                                                            int newStartRow = Math.Max(current.Row, copyRange.Row);
                                                            int newStartColumn = Math.Max(current.Column, copyRange.Column);
                                                            int newEndRow = Math.Min(current.Row + current.RowCount - 1, copyRange.Row + copyRange.RowCount - 1);
                                                            int newEndColumn = Math.Min(current.Column + current.ColumnCount - 1, copyRange.Column + copyRange.ColumnCount - 1);
                                                            CellRange newCellRange = new CellRange(newStartRow, newStartColumn, newEndRow - newStartRow + 1, newEndColumn - newStartColumn + 1);
                                                            newRanges.Add(newCellRange);
                                                        }
                                                    }
                                                    if (newRanges.Count != 0)
                                                    {
                                                        GrapeCity.Spreadsheet.Reference[] references = CellRangeListOps.ToReferenceArray(newRanges);
                                                        int cfStartRow;
                                                        int cfStartColumn;
                                                        GrapeCity.Spreadsheet.ArrayHelper.FindTopLeft(references, out cfStartRow, out cfStartColumn);
                                                        newFormatting.SpreadCondition = formatting;
                                                        newFormatting.ModelRow = cfStartRow;
                                                        newFormatting.ModelColumn = cfStartColumn;
                                                    }
                                                    newFormatting.ClipToRange(copyRange.Row, copyRange.Column, copyRange.RowCount, copyRange.ColumnCount);
                                                }

                                                // Shifting is skipped when copy and paste start at
                                                // the same cell.
                                                if (offsetRow != 0 || offsetCol != 0)
                                                {
                                                    newFormatting.Offset(offsetRow, offsetCol);
                                                }
                                                newFormatting.ClipToRange(pasteRange.Row, pasteRange.Column, pasteRange.RowCount, pasteRange.ColumnCount);
                                            }

                                            if (newFormatting != null)
                                            {
                                                if (!newFormatting.IsEmpty)
                                                {
                                                    // Pasting from another sheet parses each rule value
                                                    // formula against the source sheet and creates any
                                                    // custom names those expressions need on this sheet.
                                                    SheetView sv = GetFirstOwner().Sheets.Find(range.SheetName);
                                                    if (sv != null && worksheet != sv.worksheet)
                                                    {
                                                        var list = new List<GrapeCity.CalcEngine.Expression>();
                                                        GrapeCity.Spreadsheet.CfRule[] rules = newFormatting.SpreadCommonRules;
                                                        for (int itemIndex = 0, commonRulesLength = newFormatting.GetRuleLength(); itemIndex < commonRulesLength; itemIndex++)
                                                        {
                                                            GrapeCity.Spreadsheet.CfRule rule = rules[itemIndex];
                                                            for (int index = 0, valuesLength = GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.GetValuesLength(rule); index < valuesLength; index++)
                                                            {
                                                                GrapeCity.Spreadsheet.CfValue cfValue = rule.GetValue(index);
                                                                string formula = GrapeCity.Spreadsheet.Win.ConditionalFormatting.CfUtils.GetFormula(cfValue, null, false);
                                                                GrapeCity.CalcEngine.Expression exp = ((GrapeCity.Spreadsheet.Worksheet)sv.worksheet).ParseFormula(formula, 0, 0, false, false);
                                                                if (exp != null) list.Add(exp);
                                                            }
                                                        }
                                                        foreach (var exp in list)
                                                        {
                                                            worksheet.CreateCustomNameWhenClipBoardPaste(exp, (GrapeCity.Spreadsheet.Worksheet)sv.worksheet);
                                                        }
                                                    }
                                                }
                                                (conditionalFormatting as ConditionalFormattingHost).AddInternal(false, newFormatting, true);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        // Rules are renumbered in finally, so priorities are
                                        // rebuilt even if adding a format throws.
                                        cfModel.RenumberAllRules();
                                    }
                                }
                            }
                            finally
                            {
                                // The sheet's reference style is restored whatever happened in the
                                // conditional formatting pass.
                                ReferenceStyle = refStyle;
                            }
                        }
                    }

                    // Every option except Formatting and Shape raises a CellsUpdated change over
                    // the normalized range, which can start at 0 for whole axes.
                    if (option != ClipboardPasteOptions.Formatting && option != ClipboardPasteOptions.Shape)
                    {
                        HandleModelDataChanged(new SheetDataModelEventArgs(row, col, rowCount, colCount, SheetDataModelEventType.CellsUpdated));
                    }
                }

                // Data validations are pasted only with All, for body pastes that preserve no
                // formatting and use a data model without IGroupSupport, and never during undo
                // replays.
                if (!preserveFormatting && !(dataModel is IGroupSupport) && !isColumnHeader && !isRowHeader && option == ClipboardPasteOptions.All)
                {
                    bool isUndo = (range.ClipboardBehavior & ClipboardBehavior.Undo) == ClipboardBehavior.Undo;
                    if (!isUndo)
                    {
                        // Unlike the conditional-format pass, -1 anchors become 0 here, so the
                        // ranges are always concrete cell blocks.
                        CellRange originalRange = new CellRange((range.AnchorRow == -1 ? 0 : range.AnchorRow), (range.AnchorColumn == -1 ? 0 : range.AnchorColumn), range.RowCount, range.ColumnCount);
                        CellRange pasteRange = new CellRange((top == -1 ? 0 : top), (left == -1 ? 0 : left), rowCount, colCount);

                        //pasteRange is the intersection of the original sheet and paste range.
                        if (pasteRange.Row != -1 && pasteRange.Row + pasteRange.RowCount > RowCount)
                        {
                            pasteRange.RowCount = RowCount - pasteRange.Row;
                        }
                        if (pasteRange.Column != -1 && pasteRange.Column + pasteRange.ColumnCount > ColumnCount)
                        {
                            pasteRange.ColumnCount = ColumnCount - pasteRange.Column;
                        }

                        DataValidationInfo[] pasteDataValidations = range.DataValidationInfos;
                        // Existing validations are cleared from the paste start across rowCount by
                        // colCount cells, using the unclipped counts.
                        if (option == ClipboardPasteOptions.All)
                        {
                            ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).DataValidations).Clear(pasteRange.Row, pasteRange.Column, pasteRange.Row + rowCount - 1, pasteRange.Column + colCount - 1);
                        }

                        var refStyle = ReferenceStyle;
                        ReferenceStyle = range.ReferenceStyle;
                        try
                        {
                            if (pasteDataValidations != null && pasteDataValidations.Length != 0)
                            {
                                DataValidationManager dvModel = (DataValidationManager)Validations;
                                for (int k = 0; k < pasteDataValidations.Length; k++)
                                {
                                    DataValidationInfo pasteDV = pasteDataValidations[k];
                                    //If the copy and paste areas overlap. Offset can move the DV.
                                    GrapeCity.Spreadsheet.Reference[] originalDVRanges = pasteDV.Ranges;
                                    List<CellRange> newRanges = new List<CellRange>();
                                    // Each validation range is intersected with the copied block
                                    // and moved to the paste block. Example: copied (2,1) size
                                    // 4x3, a rule over rows 3-8 and columns 0-1, pasted at (10,5),
                                    // lands on rows 11-13, column 5.
                                    for (int j = 0; j < originalDVRanges.Length; j++)
                                    {
                                        CellRange current = new CellRange(originalDVRanges[j]);
                                        if (current.Intersects(originalRange))
                                        {
                                            int newStartRow = Math.Max(current.Row, originalRange.Row);
                                            int newStartColumn = Math.Max(current.Column, originalRange.Column);
                                            int newEndRow = Math.Min(current.Row + current.RowCount - 1, originalRange.Row + originalRange.RowCount - 1);
                                            int newEndColumn = Math.Min(current.Column + current.ColumnCount - 1, originalRange.Column + originalRange.ColumnCount - 1);

                                            CellRange newCellRange = new CellRange(newStartRow, newStartColumn, newEndRow - newStartRow + 1, newEndColumn - newStartColumn + 1);
                                            newStartRow = pasteRange.Row + newCellRange.Row - originalRange.Row;
                                            newStartColumn = pasteRange.Column + newCellRange.Column - originalRange.Column;
                                            newEndRow = pasteRange.Row + newCellRange.Row + newCellRange.RowCount - 1 - originalRange.Row;
                                            newEndColumn = pasteRange.Column + newCellRange.Column + newCellRange.ColumnCount - 1 - originalRange.Column;
                                            newRanges.Add(new CellRange(newStartRow, newStartColumn, newEndRow - newStartRow + 1, newEndColumn - newStartColumn + 1));
                                        }
                                    }

                                    if (newRanges.Count != 0)
                                    {
                                        // A ValidationType of -1 marks validator-based rules,
                                        // which are copied as validator arrays. Any other value is
                                        // re-created as a built-in validation with its messages
                                        // and flags.
                                        if (pasteDV.ValidationType != -1)
                                        {
                                            GrapeCity.Spreadsheet.Reference[] references = CellRangeListOps.ToReferenceArray(newRanges);
                                            // The type is cast through byte into the workbook's
                                            // enum. If Add returns null, the messages and flags
                                            // are not copied.
                                            GrapeCity.Spreadsheet.BuiltInDataValidation currentDV = (GrapeCity.Spreadsheet.BuiltInDataValidation)((GrapeCity.Spreadsheet.DataValidations)dvModel).Add(references, (GrapeCity.Spreadsheet.DataValidationType)(byte)pasteDV.ValidationType, pasteDV.Operator, pasteDV.ErrorStyle, pasteDV.Formula1, pasteDV.Formula2);
                                            if (currentDV != null)
                                            {
                                                currentDV.ErrorMessage = pasteDV.ErrorMessage;
                                                currentDV.ErrorTitle = pasteDV.ErrorTitle;
                                                currentDV.IgnoreBlank = pasteDV.IgnoreBlank;
                                                currentDV.InCellDropdown = pasteDV.InCellDropdown;
                                                currentDV.InputMessage = pasteDV.InputMessage;
                                                currentDV.InputTitle = pasteDV.InputTitle;
                                                currentDV.ShowError = pasteDV.ShowError;
                                                currentDV.ShowInput = pasteDV.ShowInput;
                                                currentDV.IMEMode = pasteDV.ImeMode;
                                            }
                                        }
                                        else
                                        {
                                            // The validators are copied into a new array before
                                            // being added to the translated ranges.
                                            int length = pasteDataValidations[k].Validators.Length;
                                            BaseDataValidator[] validators = new BaseDataValidator[length];
                                            pasteDataValidations[k].Validators.CopyTo(validators, 0);
                                            dvModel.AddValidators(newRanges.ToArray(), true, validators);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            ReferenceStyle = refStyle;
                        }
                    }
                }
            }

            // After the inner finally, a whole-sheet, full, body paste without flattening replaces
            // the sheet's default style. This still happens inside the batching scope.
            if (!isRowHeader && !isColumnHeader && wholeColumns && wholeRows && !range.isPartial && !flattenStyleInRange)
            {
                styleModel.SetDirectInfo(-1, -1, range.DefaultStyle);
            }
            }
            finally
            {
                // Batching ends here even if any section above threw.
                worksets.TerminateBatching();
            }
            // When the owner shows a formula text box, it is refreshed for the active cell using
            // model indexes. This runs after batching ends and is skipped if the paste threw.
            if (spread != null && spread.FormulaTextBox != null)
            {
                spread.ActiveView.UpdateFormulaEditor(GetModelRowFromViewRow(ActiveRowIndex), GetModelColumnFromViewColumn(ActiveColumnIndex), true);
            }
        }
    }
}
