/*
 * Copies a block of whole columns, whole rows or cells inside a sheet from one origin to another,
 * carrying data, header and footer contents, styles, spans, axis settings and related sheet
 * features. After the indexes are validated and the counts clamped, the modifier flags are turned
 * into a ManipulationOptions set, and one of three branches runs, chosen by which source index is
 * -1. When its view-to-model index lists are empty, each branch first copies whole ranges through
 * the worksheet and through the models that support range copies, and records what finished in
 * local done flags. Whatever remains is copied by per-index range calls and then by cell-by-cell
 * getters and setters, walking in a direction that keeps overlapping ranges intact. Every view
 * then repaints the destination area.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Text;
using FarPoint.Win;
using ManipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Copies the block that starts at (row0, col0) onto the block that starts at (row1, col1),
        /// rowCount rows by colCount columns, in view coordinates. A row index of -1 on both sides
        /// means whole columns, and a column index of -1 on both sides means whole rows. Each flag
        /// in options selects a category: Shift for data; Control for styles, filter bar,
        /// sparklines and notes; Alt for spans; Meta for axis settings; Super and Hyper for
        /// per-column auto-filter and auto-sort settings in the column branch; Extra for
        /// NoCalculation. copyValueAndFormatOnly narrows data copying to values and suppresses
        /// notes, tags and expressions.
        /// </summary>
        internal void CopyRangeWithSnapshots(int row0, int col0, int row1, int col1, int rowCount, int colCount, ModifierFlags options, bool copyValueAndFormatOnly, bool useClipboardTextForCopyPasteTextFormat, out Dictionary<string, FormulaSnapshot> formatDataTable, out Dictionary<string, FarPoint.Win.Spread.Model.ITableRange> srcTableRanges, out Dictionary<string, FarPoint.Win.Spread.Model.ITableRange> dstTableRanges, bool copyForClipboard = false)
        {
            // copied carries the success of the most recent worksheet-level copy call. It is
            // reused across steps rather than reset, so each check reads whatever the last call
            // before it left behind.
            bool copied = false;
            // The Done flags record which parts have already been copied for the whole range. Each
            // later pass checks its flag first and skips finished parts. The completeness checks
            // combine the flags per category to decide whether a further pass is needed at all.
            bool dataDone = false;
            bool columnHeaderDataDone = false;
            bool rowHeaderDataDone = false;
            bool columnHeaderStyleDone = false;
            bool filterBarDone = false;
            bool columnHeaderSpanDone = false;
            bool columnFooterDataDone = false;
            bool columnFooterStyleDone = false;
            bool columnFooterSpanDone = false;
            bool columnAxisDone = false;
            bool rowHeaderStyleDone = false;
            bool rowHeaderSpanDone = false;
            bool rowAxisDone = false;
            bool styleDone = false;
            bool spanDone = false;
            bool sparklineDone = false;
            // A single StyleInfo buffer is shared by all fallback loops. GetCompositeInfo and
            // GetDirectInfo fill it and the next call overwrites it, so anything read from it must
            // be used before the next fill.
            StyleInfo style = new StyleInfo();
            // Out parameters must be assigned before any return, including the early return for
            // identical origins, so they are set here first.
            srcTableRanges = null;
            dstTableRanges = null;
            formatDataTable = null;
            // Each index must lie in the range -1 through count-1 of the data model. Input outside
            // that range skips the whole body silently: there is no exception, no copy and no
            // repaint. For example, with 10 rows, row1 = 10 fails this check and the call does
            // nothing.
            if(row0 >= -1 && row0 < dataModel.RowCount && col0 >= -1 && col0 < dataModel.ColumnCount && row1 >= -1 && row1 < dataModel.RowCount && col1 >= -1 && col1 < dataModel.ColumnCount)
            {
                // Identical source and destination origins make the copy a no-op. It returns
                // before the counts are clamped and before any view is invalidated.
                if(row0 == row1 && col0 == col1)
                    return;
                // Both indexes at -1 would mean the entire sheet, which is rejected with an
                // InvalidOperationException.
                if(row0 == -1 && col0 == -1)
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetCopyAttemptDetected"));
                // Whole-axis copies must be whole on both sides. A source of entire columns (row0
                // = -1) may only land on entire columns, so row1 must also be -1.
                if(row0 == -1 && row1 != -1)
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.EntireColumnOverPartialColumnCopyAttemptDetected"));
                // The same rule applies to entire rows: col0 = -1 requires col1 = -1.
                if(col0 == -1 && col1 != -1)
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.EntireRowOverPartialRowCopyAttemptDetected"));
                // Shrinks rowCount so that neither the source nor the destination block runs past
                // the last row. Example: with 100 rows, row0 = 90, row1 = 95 and rowCount = 10,
                // the test 95 + 10 > 100 holds, so rowCount = Min(10, 5) = 5. The count is never
                // increased, and for whole columns (row0 = -1) it is left as passed.
                if(row0 != -1)
                {
                    if(row0 + rowCount > dataModel.RowCount || row1 + rowCount > dataModel.RowCount)
                        rowCount = Math.Min(dataModel.RowCount - row0, dataModel.RowCount - row1);
                }
                // The same clamp for columns. With 20 columns, col0 = 2, col1 = 15 and colCount =
                // 8, colCount becomes Min(18, 5) = 5.
                if(col0 != -1)
                {
                    if(col0 + colCount > dataModel.ColumnCount || col1 + colCount > dataModel.ColumnCount)
                        colCount = Math.Min(dataModel.ColumnCount - col0, dataModel.ColumnCount - col1);
                }
                // opt is the set of ManipulationOptions passed to the worksheet-level copy calls.
                // It starts as All and is narrowed or extended by the checks below.
                ManipulationOptions opt = ManipulationOptions.All;
                // Value-only mode starts from Values alone; the branches below may add Formatting.
                if(copyValueAndFormatOnly)
                {
                    opt = ManipulationOptions.Values;
                }
                // This is an exact match on Shift or Shift|Mask, not a bit test, so a combination
                // such as Shift|Control falls through to the later branches. Here opt becomes
                // Values|Formulas, unless copyValueAndFormatOnly already narrowed it to Values,
                // which then stays.
                if(options == ModifierFlags.Shift || options == (ModifierFlags.Shift | ModifierFlags.Mask))
                {
                    if(!copyValueAndFormatOnly)
                        opt = ManipulationOptions.Values | ManipulationOptions.Formulas;
                }
                else if(options == (ModifierFlags.Control | ModifierFlags.Alt))
                {
                    opt |= ManipulationOptions.Formatting;
                }
                else if(copyValueAndFormatOnly)
                {
                    opt |= ManipulationOptions.Formatting;
                }
                else
                {
                    opt = ManipulationOptions.All;
                }
                // Extra is tested as a bit, so NoCalculation is added on top of whichever set the
                // branches above chose.
                if((options & ModifierFlags.Extra) != 0)
                {
                    opt |= ManipulationOptions.NoCalculation;
                }
                // Clipboard copies add this sheet's CopyManipulationOptions set to opt.
                if(copyForClipboard)
                {
                    opt |= CopyManipulationOptions;
                }
                // For a GroupDataModel outside value-only mode, opt is replaced outright with
                // Formatting. This discards every bit set above, including NoCalculation and the
                // clipboard options.
                if(!copyValueAndFormatOnly && (dataModel is FarPoint.Win.Spread.Model.GroupDataModel))
                {
                    opt = ManipulationOptions.Formatting;
                }
                // worksheetModel is null for other data models. isWorksheetModel then selects
                // between the CopyInternal route, which copies data itself, and the generic
                // worksheet and model copies.
                FarPoint.Win.Spread.Model.WorksheetDataModel worksheetModel = dataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                // result keeps the ActionResult of the latest worksheet call, so ThrowIfFailed can
                // report it when copied ends false.
                GrapeCity.Spreadsheet.ActionResult<object> result = default(GrapeCity.Spreadsheet.ActionResult<object>);
                bool isWorksheetModel = worksheetModel != null;
                // Whole-column branch: the row indexes are -1 and only column indexes move.
                if (row0 == -1)
                {
                    // The bulk path copies all columns in one call per model, which treats view
                    // columns as model columns. With a non-empty ColumnIndexes list it is skipped,
                    // every done flag stays false, and the per-column loops below map each view
                    // column instead.
                    if (ColumnIndexes.Count == 0)
                    {
                        if (isWorksheetModel)
                        {
                            // With Shift, the worksheet model copies the data itself through
                            // CopyInternal using opt, and reports success through copied.
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift)
                            {
                                worksheetModel.CopyInternal(-1, col0, -1, col1, -1, colCount, opt, copyValueAndFormatOnly, out copied);
                                // Tables on the sheet are refreshed over the destination columns
                                // so they reflect the copied cells.
                                if (TableModel.Count > 0)
                                    TableModel.RefreshRange(-1, col1, -1, colCount);
                            }
                            // When CopyInternal was not run or reported failure, and the call is
                            // not value-only, the formatting is copied through the worksheet. The
                            // clipboard options are added when copying for the clipboard.
                            if (!copied && !copyValueAndFormatOnly)
                                copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(-1, col0, -1, col1, -1, colCount, ManipulationOptions.Formatting | (copyForClipboard ? CopyManipulationOptions : default(ManipulationOptions)), (GrapeCity.Spreadsheet.Worksheet)null));
                            // Data counts as done for a worksheet model whatever the outcome, so
                            // no later pass copies its data cell by cell.
                            dataDone = true;
                        }
                        else
                        {
                            // Non-worksheet models get one worksheet copy with the full opt set.
                            copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(-1, col0, -1, col1, -1, colCount, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                        }
                        // The header is copied only after the body succeeded, and the footer only
                        // after the header. copied ends true only if all three calls succeeded.
                        if (copied)
                        {
                            copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnHeader.Copy(-1, col0, -1, col1, -1, colCount, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                            if (copied)
                                copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnFooter.Copy(-1, col0, -1, col1, -1, colCount, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                        }
                        // Because each call runs only after the previous one succeeded, result
                        // holds the call that failed, and that failure is passed to ThrowIfFailed.
                        if (!copied)
                            ActionExceptions.ThrowIfFailed<object>(ref result);
                        // isMovingRange is held true while the range-capable models copy, then
                        // restored, so the notes update below sees the value the caller had.
                        bool wasMovingRange = isMovingRange;
                        isMovingRange = true;
                        // With Shift outside value-only mode, each model that supports
                        // IRangeSupport copies all columns in one call and is marked done. A model
                        // without that support is left for the fallback passes.
                        if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly)
                        {
                            if (columnHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderDataModel).Copy(-1, col0, -1, col1, -1, colCount);
                                columnHeaderDataDone = true;
                            }
                            if (ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)ColumnFooterDataModel2).Copy(-1, col0, -1, col1, -1, colCount);
                                columnFooterDataDone = true;
                            }
                            if (dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                // A worksheet data model already received its data through
                                // CopyInternal, so it is only marked done here.
                                if (!isWorksheetModel)
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).Copy(-1, col0, -1, col1, -1, colCount);
                                dataDone = true;
                            }
                        }
                        // Outline groups are carried across for range group models other than
                        // WorkSheetRangeGroupModel. GetCopy takes the group structure over the
                        // source columns, and PasteGroup places it at col1 when it has children.
                        // The boolean is false here and true in the row branch. Collapse states
                        // are copied in either case.
                        if (!(RangeGroupModel is WorkSheetRangeGroupModel))
                        {
                            RangeGroupInfo gi = RangeGroupModel.GetCopy(col0, colCount, false);
                            if (gi != null && gi.HasChildren())
                                RangeGroupModel.PasteGroup(gi, col1, false);
                            CopyGroupCollapseState(col0, col1, colCount, false);
                        }
                        // With Alt, the header, footer and body span models copy all columns at
                        // once when they support IRangeSupport.
                        if ((options & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (columnHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderSpanModel).Copy(-1, col0, -1, col1, -1, colCount);
                                columnHeaderSpanDone = true;
                            }
                            if (columnFooterSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)columnFooterSpanModel).Copy(-1, col0, -1, col1, -1, colCount);
                                columnFooterSpanDone = true;
                            }
                            if (spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)spanModel).Copy(-1, col0, -1, col1, -1, colCount);
                                spanDone = true;
                            }
                        }
                        // With Meta, an IMovable column axis model copies its settings for all
                        // columns in one call. A WorksheetAxisModel is skipped but still marked
                        // done, so no fallback pass touches it.
                        if ((options & ModifierFlags.Meta) == ModifierFlags.Meta && columnAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            if (!(columnAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel))
                                ((FarPoint.Win.Spread.Model.IMovable)columnAxisModel).Copy(col0, col1, colCount);
                            columnAxisDone = true;
                        }
                        // With Control, the header style, filter bar, footer style, body style,
                        // sparklines and sticky notes are copied for all columns.
                        if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (columnHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderStyleModel).Copy(-1, col0, -1, col1, -1, colCount);
                                columnHeaderStyleDone = true;
                            }
                            // The filter bar is copied only for non-worksheet models, but it is
                            // marked done in both cases. The fallback passes therefore never copy
                            // it for a worksheet model.
                            if (!isWorksheetModel)
                                FilterBar.CopyRange(col0, col1, colCount);
                            filterBarDone = true;
                            if (columnFooterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)columnFooterStyleModel).Copy(-1, col0, -1, col1, -1, colCount);
                                columnFooterStyleDone = true;
                            }
                            if (styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                // A WorksheetStyleModel is not copied here, yet it is marked done,
                                // so the per-column and per-cell style passes skip it as well.
                                if (!(styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(-1, col0, -1, col1, -1, colCount);
                                styleDone = true;
                            }
                            // Sparklines count as done for a worksheet model without any copy. For
                            // other models, the container copies when it supports IRangeSupport.
                            if (isWorksheetModel)
                            {
                                sparklineDone = true;
                            }
                            else if (!sparklineDone && sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)sparklineContainer).Copy(-1, col0, -1, col1, -1, colCount);
                                sparklineDone = true;
                            }
                            // Sticky notes are block-copied only for non-worksheet models.
                            if (!isWorksheetModel)
                                CopyStickyNoteBlock(-1, col0, -1, col1, -1, colCount);
                        }
                        isMovingRange = wasMovingRange;
                        // Notes are refreshed over every row of each destination column, so a
                        // sheet of 1000 rows with colCount = 3 makes 3000 UpdateNotes calls. This
                        // runs only for non-worksheet models with Control set, AutoUpdateNotes on
                        // and no outer range move in progress.
                        if (!isWorksheetModel && (options & ModifierFlags.Control) == ModifierFlags.Control && !isMovingRange && AutoUpdateNotes)
                        {
                            for (int i = 0; i < RowCount; ++i)
                                for (int j = col1; j < col1 + colCount; ++j)
                                    UpdateNotes(i, j);
                        }
                    }
                    // Super and Hyper settings are copied outside the bulk block, so they apply
                    // whether or not ColumnIndexes is empty, and only for non-worksheet models.
                    if (!isWorksheetModel && ((options & ModifierFlags.Super) == ModifierFlags.Super || (options & ModifierFlags.Hyper) == ModifierFlags.Hyper))
                    {
                        FarPoint.Win.Spread.Model.CellRange src = null;
                        // When an auto-filter sort exists, src holds its sort range, read from the
                        // worksheet's AutoFilter.
                        bool hasFilter = HasAutoFilterSort();
                        if (hasFilter)
                            src = new FarPoint.Win.Spread.Model.CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
                        // With the enhanced context menu filter mode and the enhanced sort menu
                        // on, and rowCount equal to -1, the enhanced sort information is cleared
                        // when the destination columns contain the existing sort range.
                        if (rowCount == -1 && AutoSortEnhancedContextMenu && AutoFilterMode == FarPoint.Win.Spread.AutoFilterMode.EnhancedContextMenu && hasFilter)
                        {
                            FarPoint.Win.Spread.Model.CellRange dest = new FarPoint.Win.Spread.Model.CellRange(row1, col1, rowCount, colCount);
                            if (dest.Contains(src))
                                EnhancedSortInfo = null;
                        }
                        // Per-column settings are copied from col0 + i to col1 + i by view index.
                        // Hyper copies the auto-sort and sort-indicator settings, and Super copies
                        // AllowAutoFilter.
                        for (int i = 0; i < colCount; ++i)
                        {
                            if ((options & ModifierFlags.Hyper) == ModifierFlags.Hyper)
                            {
                                SetColumnAllowAutoSort(col1 + i, GetColumnAllowAutoSort(col0 + i));
                                SetColumnShowSortIndicator(col1 + i, GetColumnShowSortIndicator(col0 + i));
                            }
                            if ((options & ModifierFlags.Super) == ModifierFlags.Super)
                                Columns[col1 + i].AllowAutoFilter = Columns[col0 + i].AllowAutoFilter;
                        }
                    }
                    // A category counts as complete when its flag is absent, or when every part it
                    // covers is done. For columns, data needs header, body and footer; styles need
                    // header, footer, body, sparklines and filter bar; spans need header, footer
                    // and body; axis needs the column axis. Only if some category is incomplete do
                    // the per-column passes run.
                    bool dataComplete = (options & ModifierFlags.Shift) != ModifierFlags.Shift || (((options & ModifierFlags.Shift) == ModifierFlags.Shift) && columnHeaderDataDone && dataDone && columnFooterDataDone);
                    bool styleComplete = (options & ModifierFlags.Control) != ModifierFlags.Control || (((options & ModifierFlags.Control) == ModifierFlags.Control) && columnHeaderStyleDone && columnFooterStyleDone && styleDone && sparklineDone && filterBarDone);
                    bool spanComplete = (options & ModifierFlags.Alt) != ModifierFlags.Alt || (((options & ModifierFlags.Alt) == ModifierFlags.Alt) && columnHeaderSpanDone && columnFooterSpanDone && spanDone);
                    bool axisComplete = (options & ModifierFlags.Meta) != ModifierFlags.Meta || (((options & ModifierFlags.Meta) == ModifierFlags.Meta) && columnAxisDone);
                    if (!(dataComplete && styleComplete && spanComplete && axisComplete))
                    {
                        int srcStart, dstStart, srcEnd, step;
                        // Direction matters when source and destination overlap. Moving right,
                        // columns are visited last to first: col0 = 2, col1 = 3 and colCount = 3
                        // give srcStart = 4, dstStart = 5, srcEnd = 1 and step = -1, so the pairs
                        // are 4 to 5, 3 to 4, then 2 to 3. Going first to last would overwrite
                        // column 3 before reading it.
                        if (col0 < col1)
                        {
                            srcStart = col0 + colCount - 1;
                            dstStart = col1 + colCount - 1;
                            srcEnd = col0 - 1;
                            step = -1;
                        }
                        else
                        {
                            // Moving left, or not at all, columns go first to last. For example,
                            // col0 = 5, col1 = 3 and colCount = 2 give the pairs 5 to 3 and 6 to
                            // 4, stopping at srcEnd = 7.
                            srcStart = col0;
                            dstStart = col1;
                            srcEnd = col0 + colCount;
                            step = 1;
                        }
                        // Each step maps view columns to model columns, since ColumnIndexes may
                        // order them differently. It then copies one column at a time through the
                        // same worksheet, header and footer calls as the bulk path.
                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                        {
                            int i_0 = GetModelColumnFromViewColumn(n0);
                            int i_1 = GetModelColumnFromViewColumn(n1);
                            // In the worksheet case, the per-column formatting copy runs only when
                            // copied is false at that point and the call is not value-only.
                            if (isWorksheetModel)
                            {
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift)
                                {
                                    worksheetModel.CopyInternal(-1, i_0, -1, i_1, -1, 1, opt, copyValueAndFormatOnly, out copied);
                                }
                                if (!copied && !copyValueAndFormatOnly)
                                    copied = (bool)(GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(-1, i_0, -1, i_1, -1, 1, ManipulationOptions.Formatting | (copyForClipboard ? CopyManipulationOptions : default(ManipulationOptions)), (GrapeCity.Spreadsheet.Worksheet)null);
                            }
                            else
                            {
                                copied = (bool)(GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(-1, i_0, -1, i_1, -1, 1, opt, (GrapeCity.Spreadsheet.Worksheet)null);
                            }
                            // The header and footer copies run only after the body copy succeeded.
                            // This loop does not call ThrowIfFailed, so a failed column does not
                            // stop the remaining columns.
                            if (copied)
                            {
                                copied = (bool)(GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnHeader.Copy(-1, i_0, -1, i_1, -1, 1, opt, (GrapeCity.Spreadsheet.Worksheet)null);
                                if (copied)
                                    copied = (bool)(GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnFooter.Copy(-1, i_0, -1, i_1, -1, 1, opt, (GrapeCity.Spreadsheet.Worksheet)null);
                            }
                            // The range-capable data, style and axis models are copied only on the
                            // first column of the loop, and only when their option is set, and then
                            // marked done. Later columns do not repeat that work.
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly && !dataDone && dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!isWorksheetModel)
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                dataDone = true;
                            }
                            if ((options & ModifierFlags.Control) == ModifierFlags.Control && !styleDone && styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!(styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                styleDone = true;
                            }
                            if ((options & ModifierFlags.Meta) == ModifierFlags.Meta && !columnAxisDone && columnAxisModel is FarPoint.Win.Spread.Model.IMovable)
                            {
                                if (!(columnAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel))
                                    ((FarPoint.Win.Spread.Model.IMovable)columnAxisModel).Copy(i_0, i_1, 1);
                                columnAxisDone = true;
                            }
                        }
                        // Header and footer data models that support IRangeSupport but were not
                        // copied in bulk are copied column by column here.
                        if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly)
                        {
                            if (!columnHeaderDataDone && columnHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                // Every model gets its own loop with the same start, end and step,
                                // so each model's copy runs in the overlap-safe direction chosen
                                // above.
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderDataModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                columnHeaderDataDone = true;
                            }
                            if (!columnFooterDataDone && ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)ColumnFooterDataModel2).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                columnFooterDataDone = true;
                            }
                        }
                        // Style-side parts still outstanding are copied column by column: header
                        // style, filter bar, footer style and sparklines.
                        if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (!columnHeaderStyleDone && columnHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderStyleModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                columnHeaderStyleDone = true;
                            }
                            // This pass marks the filter bar done whether or not it copied
                            // anything, so with Control set the filter bar is done after this
                            // block.
                            if (!filterBarDone)
                            {
                                if (!isWorksheetModel)
                                {
                                    for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                    {
                                        int i_0 = GetModelColumnFromViewColumn(n0);
                                        int i_1 = GetModelColumnFromViewColumn(n1);
                                        FilterBar.CopyRange(i_0, i_1, 1);
                                    }
                                }
                                filterBarDone = true;
                            }
                            if (!columnFooterStyleDone && columnFooterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)columnFooterStyleModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                columnFooterStyleDone = true;
                            }
                            if (isWorksheetModel)
                            {
                                sparklineDone = true;
                            }
                            else if (!sparklineDone && sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)sparklineContainer).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                sparklineDone = true;
                            }
                        }
                        // Span models that support IRangeSupport but were not copied in bulk are
                        // copied column by column.
                        if ((options & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (!columnHeaderSpanDone && columnHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)columnHeaderSpanModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                columnHeaderSpanDone = true;
                            }
                            if (!columnFooterSpanDone && columnFooterSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)columnFooterSpanModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                columnFooterSpanDone = true;
                            }
                            if (!spanDone && spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelColumnFromViewColumn(n0);
                                    int i_1 = GetModelColumnFromViewColumn(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)spanModel).Copy(-1, i_0, -1, i_1, -1, 1);
                                }
                                spanDone = true;
                            }
                        }
                        // Completeness is checked again after the per-column range copies.
                        // Sparklines are not part of this style check, so a sparkline container
                        // without range support does not on its own start the manual pass below.
                        dataComplete = (options & ModifierFlags.Shift) != ModifierFlags.Shift || (((options & ModifierFlags.Shift) == ModifierFlags.Shift) && columnHeaderDataDone && dataDone && columnFooterDataDone);
                        styleComplete = (options & ModifierFlags.Control) != ModifierFlags.Control || (((options & ModifierFlags.Control) == ModifierFlags.Control) && columnHeaderStyleDone && columnFooterStyleDone && styleDone && filterBarDone);
                        spanComplete = (options & ModifierFlags.Alt) != ModifierFlags.Alt || (((options & ModifierFlags.Alt) == ModifierFlags.Alt) && columnHeaderSpanDone && columnFooterSpanDone && spanDone);
                        axisComplete = (options & ModifierFlags.Meta) != ModifierFlags.Meta || (((options & ModifierFlags.Meta) == ModifierFlags.Meta) && columnAxisDone);
                        // This is the last resort for models without IRangeSupport. Values, notes,
                        // tags, expressions, styles, axis settings and spans are copied cell by
                        // cell through the generic model getters and setters.
                        if (!(dataComplete && styleComplete && spanComplete && axisComplete))
                        {
                            // Unlike the range passes, this manual header and footer data copy
                            // also runs in value-only mode. In that mode it copies values alone
                            // and skips notes, tags and expressions.
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift)
                            {
                                if (!columnHeaderDataDone)
                                {
                                    for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                    {
                                        int i_0 = GetModelColumnFromViewColumn(n0);
                                        int i_1 = GetModelColumnFromViewColumn(n1);
                                        // Row -1 addresses the column-level expression, which is
                                        // copied before the per-cell ones.
                                        if (columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport && !copyValueAndFormatOnly)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)columnHeaderDataModel).SetExpression(-1, i_1, ((FarPoint.Win.Spread.Model.IExpressionSupport)columnHeaderDataModel).GetExpression(-1, i_0));
                                        }
                                        for (int k = 0; k < columnHeaderDataModel.RowCount; k++)
                                        {
                                            object value = columnHeaderDataModel.GetValue(k, i_0);
                                            // The source value is read first; notes, tags and
                                            // expressions follow, and the value itself is written
                                            // last, only if the editor check passes.
                                            if (!copyValueAndFormatOnly)
                                            {
                                                columnHeaderDataModel.SetNote(k, i_1, columnHeaderDataModel.GetNote(k, i_0));
                                                columnHeaderDataModel.SetTag(k, i_1, columnHeaderDataModel.GetTag(k, i_0));
                                                if (columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                {
                                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)columnHeaderDataModel).SetExpression(k, i_1, ((FarPoint.Win.Spread.Model.IExpressionSupport)columnHeaderDataModel).GetExpression(k, i_0));
                                                }
                                            }
                                            // The destination cell's composite style decides
                                            // whether the value is accepted. The alternating-row
                                            // index is k modulo AltRowCount, so with AltRowCount =
                                            // 2, rows 0, 2 and 4 use index 0.
                                            columnHeaderStyleModel.GetCompositeInfo(k, i_1, k % columnHeaderStyleModel.AltRowCount, style);
                                            FarPoint.Win.Spread.CellType.IEditor editor = style.Editor;
                                            // The value is written only when the editor is null or
                                            // reports it valid; rejected values leave the
                                            // destination cell's value as it was.
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                // An exception from SetValue is swallowed, so one
                                                // bad cell does not stop the rest of the column.
                                                try
                                                {
                                                    columnHeaderDataModel.SetValue(k, i_1, value);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }
                                // The same manual copy runs for the column footer data, with the
                                // footer style model deciding which values are accepted.
                                if (!columnFooterDataDone)
                                {
                                    for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                    {
                                        int i_0 = GetModelColumnFromViewColumn(n0);
                                        int i_1 = GetModelColumnFromViewColumn(n1);
                                        if (ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport && !copyValueAndFormatOnly)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)ColumnFooterDataModel2).SetExpression(-1, i_1, ((FarPoint.Win.Spread.Model.IExpressionSupport)ColumnFooterDataModel2).GetExpression(-1, i_0));
                                        }
                                        for (int k = 0; k < ColumnFooterDataModel2.RowCount; k++)
                                        {
                                            object value = ColumnFooterDataModel2.GetValue(k, i_0);
                                            if (!copyValueAndFormatOnly)
                                            {
                                                ColumnFooterDataModel2.SetNote(k, i_1, ColumnFooterDataModel2.GetNote(k, i_0));
                                                ColumnFooterDataModel2.SetTag(k, i_1, ColumnFooterDataModel2.GetTag(k, i_0));
                                                if (ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                {
                                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)ColumnFooterDataModel2).SetExpression(k, i_1, ((FarPoint.Win.Spread.Model.IExpressionSupport)ColumnFooterDataModel2).GetExpression(k, i_0));
                                                }
                                            }
                                            columnFooterStyleModel.GetCompositeInfo(k, i_1, k % columnFooterStyleModel.AltRowCount, style);
                                            FarPoint.Win.Spread.CellType.IEditor editor = style.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    ColumnFooterDataModel2.SetValue(k, i_1, value);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // For a GroupDataModel, regrouping is held off while data cells are
                            // written. The current groupsDirty and SuspendGrouping values are
                            // saved so the finally block can restore them.
                            FarPoint.Win.Spread.Model.GroupDataModel gdm = dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                            bool wasGroupsDirty = false;
                            bool wasSuspendGrouping = false;
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && gdm != null)
                            {
                                wasGroupsDirty = gdm.groupsDirty;
                                wasSuspendGrouping = gdm.SuspendGrouping;
                                gdm.SuspendGrouping = true;
                            }
                            // The finally block restores the grouping state even if a model call
                            // throws partway through.
                            try
                            {
                                // Body data is copied cell by cell when no bulk or range copy
                                // handled it.
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !dataDone)
                                {
                                    for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                    {
                                        int i_0 = GetModelColumnFromViewColumn(n0);
                                        int i_1 = GetModelColumnFromViewColumn(n1);
                                        if (dataModel is FarPoint.Win.Spread.Model.IExpressionSupport && !copyValueAndFormatOnly)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).SetExpression(-1, i_1, ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).GetExpression(-1, i_0));
                                        }
                                        for (int k = 0; k < dataModel.RowCount; k++)
                                        {
                                            object value = dataModel.GetValue(k, i_0);
                                            if (!copyValueAndFormatOnly)
                                            {
                                                dataModel.SetNote(k, i_1, dataModel.GetNote(k, i_0));
                                                dataModel.SetTag(k, i_1, dataModel.GetTag(k, i_0));
                                                if (dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                {
                                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).SetExpression(k, i_1, ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).GetExpression(k, i_0));
                                                }
                                                // For group data models, a row that has a group
                                                // footer entry also copies that footer's cell. The
                                                // entry's depth is used as the row in the footer's
                                                // own data model, and the cell is copied from the
                                                // source column to the destination column when that
                                                // model supports IRangeSupport.
                                                if (dataModel is FarPoint.Win.Spread.Model.GroupDataModel)
                                                {
                                                    GroupFooterEntry footerEntry = ((FarPoint.Win.Spread.Model.GroupDataModel)dataModel).GetGroupFooterRow(k);
                                                    if (footerEntry != null)
                                                    {
                                                        int footerRow = footerEntry.depth;
                                                        FarPoint.Win.Spread.Model.ISheetDataModel footerModel = footerEntry.footer.DataModel;
                                                        if (footerModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                                        {
                                                            ((FarPoint.Win.Spread.Model.IRangeSupport)footerModel).Copy(footerRow, i_0, footerRow, i_1, 1, 1);
                                                        }
                                                    }
                                                }
                                            }
                                            // k is a model row, so the alternating-row index comes
                                            // from its view row: GetViewRowFromModelRow(k) modulo
                                            // AltRowCount. The header and footer passes use k
                                            // directly.
                                            styleModel.GetCompositeInfo(k, i_1, GetViewRowFromModelRow(k) % styleModel.AltRowCount, style);
                                            FarPoint.Win.Spread.CellType.IEditor editor = style.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(k, i_1, value);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }
                                // Direct styles, the ones set on the cell itself, are copied:
                                // first the column-level style at row -1, then each header row.
                                if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                                {
                                    if (!columnHeaderStyleDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelColumnFromViewColumn(n0);
                                            int i_1 = GetModelColumnFromViewColumn(n1);
                                            // Row -1 reads and writes the column-level style entry
                                            // before the per-row entries.
                                            columnHeaderStyleModel.GetDirectInfo(-1, i_0, style);
                                            columnHeaderStyleModel.SetDirectInfo(-1, i_1, style);
                                            for (int k = 0; k < columnHeaderDataModel.RowCount; k++)
                                            {
                                                columnHeaderStyleModel.GetDirectInfo(k, i_0, style);
                                                columnHeaderStyleModel.SetDirectInfo(k, i_1, style);
                                            }
                                        }
                                    }
                                    if (!filterBarDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelColumnFromViewColumn(n0);
                                            int i_1 = GetModelColumnFromViewColumn(n1);
                                            FilterBarInnerStyleModel.GetDirectInfo(0, i_0, style);
                                            FilterBarInnerStyleModel.SetDirectInfo(0, i_1, style);
                                        }
                                    }
                                    // Footer styles are copied the same way: the column-level
                                    // entry at row -1 first, then each footer row.
                                    if (!columnFooterStyleDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelColumnFromViewColumn(n0);
                                            int i_1 = GetModelColumnFromViewColumn(n1);
                                            columnFooterStyleModel.GetDirectInfo(-1, i_0, style);
                                            columnFooterStyleModel.SetDirectInfo(-1, i_1, style);
                                            for (int k = 0; k < ColumnFooterDataModel2.RowCount; k++)
                                            {
                                                columnFooterStyleModel.GetDirectInfo(k, i_0, style);
                                                columnFooterStyleModel.SetDirectInfo(k, i_1, style);
                                            }
                                        }
                                    }
                                    // Body styles are copied across every data row of the column,
                                    // after the column-level entry.
                                    if (!styleDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelColumnFromViewColumn(n0);
                                            int i_1 = GetModelColumnFromViewColumn(n1);
                                            styleModel.GetDirectInfo(-1, i_0, style);
                                            styleModel.SetDirectInfo(-1, i_1, style);
                                            for (int k = 0; k < dataModel.RowCount; k++)
                                            {
                                                styleModel.GetDirectInfo(k, i_0, style);
                                                styleModel.SetDirectInfo(k, i_1, style);
                                            }
                                        }
                                    }
                                }
                                // Seven axis properties are copied one by one for each column
                                // pair: merge policy, page break, resizable, size, sort indicator,
                                // tag and visible.
                                if ((options & ModifierFlags.Meta) == ModifierFlags.Meta && !columnAxisDone)
                                {
                                    for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                    {
                                        int i_0 = GetModelColumnFromViewColumn(n0);
                                        int i_1 = GetModelColumnFromViewColumn(n1);
                                        columnAxisModel.SetMergePolicy(i_1, columnAxisModel.GetMergePolicy(i_0));
                                        columnAxisModel.SetPageBreak(i_1, columnAxisModel.GetPageBreak(i_0));
                                        columnAxisModel.SetResizable(i_1, columnAxisModel.GetResizable(i_0));
                                        columnAxisModel.SetSize(i_1, columnAxisModel.GetSize(i_0));
                                        columnAxisModel.SetSortIndicator(i_1, columnAxisModel.GetSortIndicator(i_0));
                                        columnAxisModel.SetTag(i_1, columnAxisModel.GetTag(i_0));
                                        columnAxisModel.SetVisible(i_1, columnAxisModel.GetVisible(i_0));
                                    }
                                }
                                // Spans are rebuilt per cell. Find gets the span covering the
                                // source cell, and Remove clears the span at the destination cell.
                                // A new span is added only when the source cell is that span's
                                // anchor, its top-left cell. For example, a span anchored at row
                                // 0, column 2 is re-added at row 0 of the destination column,
                                // while the cells it covers below or beside the anchor only have
                                // their destination spans removed.
                                if ((options & ModifierFlags.Alt) == ModifierFlags.Alt)
                                {
                                    if (!columnHeaderSpanDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelColumnFromViewColumn(n0);
                                            int i_1 = GetModelColumnFromViewColumn(n1);
                                            for (int k = 0; k < columnHeaderDataModel.RowCount; k++)
                                            {
                                                FarPoint.Win.Spread.Model.CellRange x = columnHeaderSpanModel.Find(k, i_0);
                                                columnHeaderSpanModel.Remove(k, i_1);
                                                if (x != null && x.Row == k && x.Column == i_0)
                                                {
                                                    columnHeaderSpanModel.Add(k, i_1, x.RowCount, x.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                    if (!columnFooterSpanDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelColumnFromViewColumn(n0);
                                            int i_1 = GetModelColumnFromViewColumn(n1);
                                            for (int k = 0; k < ColumnFooterDataModel2.RowCount; k++)
                                            {
                                                FarPoint.Win.Spread.Model.CellRange x = columnFooterSpanModel.Find(k, i_0);
                                                columnFooterSpanModel.Remove(k, i_1);
                                                if (x != null && x.Row == k && x.Column == i_0)
                                                {
                                                    columnFooterSpanModel.Add(k, i_1, x.RowCount, x.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                    if (!spanDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelColumnFromViewColumn(n0);
                                            int i_1 = GetModelColumnFromViewColumn(n1);
                                            for (int k = 0; k < dataModel.RowCount; k++)
                                            {
                                                FarPoint.Win.Spread.Model.CellRange x = spanModel.Find(k, i_0);
                                                spanModel.Remove(k, i_1);
                                                if (x != null && x.Row == k && x.Column == i_0)
                                                {
                                                    spanModel.Add(k, i_1, x.RowCount, x.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Grouping is resumed with the saved SuspendGrouping value. If the
                                // writes dirtied the groups, Group reruns with the current sort
                                // info and comparer, and groupsDirty is then set back to its saved
                                // value.
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && gdm != null)
                                {
                                    gdm.SuspendGrouping = wasSuspendGrouping;
                                    if (gdm.groupsDirty)
                                        gdm.Group(gdm.SortInfo, gdm.GroupComparer);
                                    gdm.groupsDirty = wasGroupsDirty;
                                }
                            }
                        }
                    }
                }
                else if (col0 == -1)
                {
                    // Whole-row branch, the mirror of the column branch. The bulk path runs only
                    // with an empty RowIndexes list and covers the body and row header; no footer
                    // or filter bar is involved.
                    if (RowIndexes.Count == 0)
                    {
                        if (isWorksheetModel)
                        {
                            // With Shift, CopyInternal copies the rows' data, and tables are then
                            // refreshed over the destination rows.
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift)
                            {
                                worksheetModel.CopyInternal(row0, -1, row1, -1, rowCount, -1, opt, copyValueAndFormatOnly, out copied);
                                if (TableModel.Count > 0)
                                    TableModel.RefreshRange(row1, -1, rowCount, -1);
                            }
                            // As in the column branch, formatting is copied through the worksheet
                            // when CopyInternal did not run or failed and the call is not
                            // value-only.
                            if (!copied && !copyValueAndFormatOnly)
                                copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(row0, -1, row1, -1, rowCount, -1, ManipulationOptions.Formatting | (copyForClipboard ? CopyManipulationOptions : default(ManipulationOptions)), (GrapeCity.Spreadsheet.Worksheet)null));
                            dataDone = true;
                        }
                        else
                        {
                            copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(row0, -1, row1, -1, rowCount, -1, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                        }
                        // The row header is copied only after the body copy succeeded, so result
                        // holds the failing call for ThrowIfFailed.
                        if (copied)
                        {
                            copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.RowHeader.Copy(row0, -1, row1, -1, rowCount, -1, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                        }
                        if (!copied)
                            ActionExceptions.ThrowIfFailed<object>(ref result);
                        // isMovingRange is held true during the model copies and restored before
                        // the notes update.
                        bool wasMovingRange = isMovingRange;
                        isMovingRange = true;
                        // With Shift outside value-only mode, the row header and body data models
                        // copy all rows in one call when they support IRangeSupport; the worksheet
                        // data model is only marked done.
                        if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly)
                        {
                            if (rowHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderDataModel).Copy(row0, -1, row1, -1, rowCount, -1);
                                rowHeaderDataDone = true;
                            }
                            if (dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!isWorksheetModel)
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).Copy(row0, -1, row1, -1, rowCount, -1);
                                dataDone = true;
                            }
                        }
                        // Row outline groups are carried across with the boolean set to true, and
                        // collapse states are copied afterwards.
                        if (!(rangeGroupModel is WorkSheetRangeGroupModel))
                        {
                            RangeGroupInfo gi = rangeGroupModel.GetCopy(row0, rowCount, true);
                            if (gi != null && gi.HasChildren())
                                rangeGroupModel.PasteGroup(gi, row1, true);
                            CopyGroupCollapseState(row0, row1, rowCount, true);
                        }
                        // With Control, the row header style, body style, sparklines and sticky
                        // notes are copied for all rows. A WorksheetStyleModel is skipped but
                        // marked done.
                        if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (rowHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderStyleModel).Copy(row0, -1, row1, -1, rowCount, -1);
                                rowHeaderStyleDone = true;
                            }
                            if (styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!(styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(row0, -1, row1, -1, rowCount, -1);
                                styleDone = true;
                            }
                            if (isWorksheetModel)
                            {
                                sparklineDone = true;
                            }
                            else if (!sparklineDone && sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)sparklineContainer).Copy(row0, -1, row1, -1, rowCount, -1);
                                sparklineDone = true;
                            }
                            if (!isWorksheetModel)
                                CopyStickyNoteBlock(row0, -1, row1, -1, rowCount, -1);
                        }
                        // With Alt, the row header and body span models copy all rows in one call.
                        if ((options & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (rowHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderSpanModel).Copy(row0, -1, row1, -1, rowCount, -1);
                                rowHeaderSpanDone = true;
                            }
                            if (spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)spanModel).Copy(row0, -1, row1, -1, rowCount, -1);
                                spanDone = true;
                            }
                        }
                        // With Meta, an IMovable row axis model copies its settings; a
                        // WorksheetAxisModel is only marked done.
                        if ((options & ModifierFlags.Meta) == ModifierFlags.Meta && rowAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            if (!(rowAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel))
                                ((FarPoint.Win.Spread.Model.IMovable)rowAxisModel).Copy(row0, row1, rowCount);
                            rowAxisDone = true;
                        }
                        isMovingRange = wasMovingRange;
                        // Notes are refreshed for each destination row across every column. For
                        // example, rowCount = 5 on a 20-column sheet gives 100 UpdateNotes calls.
                        if (!isWorksheetModel && (options & ModifierFlags.Control) == ModifierFlags.Control && !isMovingRange && AutoUpdateNotes)
                        {
                            for (int i = row1; i < row1 + rowCount; ++i)
                                for (int j = 0; j < ColumnCount; ++j)
                                    UpdateNotes(i, j);
                        }
                    }
                    // Row completeness: data needs body and row header; styles need body, row
                    // header and sparklines; axis needs the row axis; spans need row header and
                    // body.
                    bool dataComplete = (options & ModifierFlags.Shift) != ModifierFlags.Shift || (((options & ModifierFlags.Shift) == ModifierFlags.Shift) && dataDone && rowHeaderDataDone);
                    bool styleComplete = (options & ModifierFlags.Control) != ModifierFlags.Control || (((options & ModifierFlags.Control) == ModifierFlags.Control) && styleDone && rowHeaderStyleDone && sparklineDone);
                    bool axisComplete = (options & ModifierFlags.Meta) != ModifierFlags.Meta || (((options & ModifierFlags.Meta) == ModifierFlags.Meta) && rowAxisDone);
                    bool spanComplete = (options & ModifierFlags.Alt) != ModifierFlags.Alt || (((options & ModifierFlags.Alt) == ModifierFlags.Alt) && rowHeaderSpanDone && spanDone);
                    if (!(dataComplete && styleComplete && axisComplete && spanComplete))
                    {
                        int srcStart, dstStart, srcEnd, step;
                        // Moving down, rows are visited last to first so that overlapping source
                        // rows are read before being overwritten. For example, row0 = 1, row1 = 2
                        // and rowCount = 2 give the pairs 2 to 3, then 1 to 2.
                        if (row0 < row1)
                        {
                            srcStart = row0 + rowCount - 1;
                            dstStart = row1 + rowCount - 1;
                            srcEnd = row0 - 1;
                            step = -1;
                        }
                        else
                        {
                            // Moving up, rows go first to last. For example, row0 = 6, row1 = 4
                            // and rowCount = 3 give 6 to 4, 7 to 5, then 8 to 6.
                            srcStart = row0;
                            dstStart = row1;
                            srcEnd = row0 + rowCount;
                            step = 1;
                        }
                        // Each view row is mapped to its model row. Unlike the column loop, a
                        // failed copy here goes to ThrowIfFailed at once, leaving the remaining
                        // rows uncopied.
                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                        {
                            int i_0 = GetModelRowFromViewRow(n0);
                            int i_1 = GetModelRowFromViewRow(n1);
                            if (isWorksheetModel)
                            {
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift)
                                {
                                    worksheetModel.CopyInternal(i_0, -1, i_1, -1, 1, -1, opt, copyValueAndFormatOnly, out copied);
                                }
                                if (!copied && !copyValueAndFormatOnly)
                                    copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(i_0, -1, i_1, -1, 1, -1, ManipulationOptions.Formatting | (copyForClipboard ? CopyManipulationOptions : default(ManipulationOptions)), (GrapeCity.Spreadsheet.Worksheet)null));
                            }
                            else
                            {
                                copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(i_0, -1, i_1, -1, 1, -1, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                            }
                            if (copied)
                            {
                                copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.RowHeader.Copy(i_0, -1, i_1, -1, 1, -1, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                            }
                            if (!copied)
                                ActionExceptions.ThrowIfFailed<object>(ref result);
                            // Body data, style and axis models with range support are copied on
                            // the first row pair and then marked done, like the column loop.
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly && !dataDone && dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!isWorksheetModel)
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).Copy(i_0, -1, i_1, -1, 1, -1);
                                dataDone = true;
                            }
                            if ((options & ModifierFlags.Control) == ModifierFlags.Control && !styleDone && styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!(styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(i_0, -1, i_1, -1, 1, -1);
                                styleDone = true;
                            }
                            if ((options & ModifierFlags.Meta) == ModifierFlags.Meta && !rowAxisDone && rowAxisModel is FarPoint.Win.Spread.Model.IMovable)
                            {
                                if (!(rowAxisModel is FarPoint.Win.Spread.Model.WorksheetAxisModel))
                                    ((FarPoint.Win.Spread.Model.IMovable)rowAxisModel).Copy(i_0, i_1, 1);
                                rowAxisDone = true;
                            }
                        }
                        // Row header data models with range support are copied row by row in the
                        // overlap-safe order.
                        if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly && !rowHeaderDataDone && rowHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                            {
                                int i_0 = GetModelRowFromViewRow(n0);
                                int i_1 = GetModelRowFromViewRow(n1);
                                ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderDataModel).Copy(i_0, -1, i_1, -1, 1, -1);
                            }
                            rowHeaderDataDone = true;
                        }
                        // Outstanding style parts are copied row by row. A worksheet model marks
                        // sparklines done without copying them.
                        if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (!rowHeaderStyleDone && rowHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderStyleModel).Copy(i_0, -1, i_1, -1, 1, -1);
                                }
                                rowHeaderStyleDone = true;
                            }
                            if (!styleDone && styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(i_0, -1, i_1, -1, 1, -1);
                                }
                                styleDone = true;
                            }
                            if (isWorksheetModel)
                            {
                                sparklineDone = true;
                            }
                            else if (!sparklineDone && sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)sparklineContainer).Copy(i_0, -1, i_1, -1, 1, -1);
                                }
                                sparklineDone = true;
                            }
                        }
                        // Outstanding span models are copied row by row.
                        if ((options & ModifierFlags.Alt) == ModifierFlags.Alt)
                        {
                            if (!rowHeaderSpanDone && rowHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)rowHeaderSpanModel).Copy(i_0, -1, i_1, -1, 1, -1);
                                }
                                rowHeaderSpanDone = true;
                            }
                            if (!spanDone && spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)spanModel).Copy(i_0, -1, i_1, -1, 1, -1);
                                }
                                spanDone = true;
                            }
                        }
                        // This is the second completeness check; sparklines are no longer required
                        // for the style category.
                        dataComplete = (options & ModifierFlags.Shift) != ModifierFlags.Shift || (((options & ModifierFlags.Shift) == ModifierFlags.Shift) && dataDone && rowHeaderDataDone);
                        styleComplete = (options & ModifierFlags.Control) != ModifierFlags.Control || (((options & ModifierFlags.Control) == ModifierFlags.Control) && styleDone && rowHeaderStyleDone);
                        axisComplete = (options & ModifierFlags.Meta) != ModifierFlags.Meta || (((options & ModifierFlags.Meta) == ModifierFlags.Meta) && rowAxisDone);
                        spanComplete = (options & ModifierFlags.Alt) != ModifierFlags.Alt || (((options & ModifierFlags.Alt) == ModifierFlags.Alt) && rowHeaderSpanDone && spanDone);
                        if (!(dataComplete && styleComplete && axisComplete && spanComplete))
                        {
                            // Manual row header data copy for models without range support. In
                            // value-only mode only the values are copied.
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !rowHeaderDataDone)
                            {
                                for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    // Column -1 addresses the row-level expression, which is
                                    // copied before the per-cell ones.
                                    if (rowHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport && !copyValueAndFormatOnly)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)rowHeaderDataModel).SetExpression(i_1, -1, ((FarPoint.Win.Spread.Model.IExpressionSupport)rowHeaderDataModel).GetExpression(i_0, -1));
                                    }
                                    for (int k = 0; k < rowHeaderDataModel.ColumnCount; k++)
                                    {
                                        object value = rowHeaderDataModel.GetValue(i_0, k);
                                        if (!copyValueAndFormatOnly)
                                        {
                                            rowHeaderDataModel.SetNote(i_1, k, rowHeaderDataModel.GetNote(i_0, k));
                                            rowHeaderDataModel.SetTag(i_1, k, rowHeaderDataModel.GetTag(i_0, k));
                                            if (rowHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                            {
                                                ((FarPoint.Win.Spread.Model.IExpressionSupport)rowHeaderDataModel).SetExpression(i_1, k, ((FarPoint.Win.Spread.Model.IExpressionSupport)rowHeaderDataModel).GetExpression(i_0, k));
                                            }
                                        }
                                        // The alternating-row index is the destination's view row,
                                        // row1 + n0 - row0. For example, row0 = 4, row1 = 10 and
                                        // n0 = 5 give view row 11, and with AltRowCount = 2 the
                                        // index is 1.
                                        rowHeaderStyleModel.GetCompositeInfo(i_1, k, (row1 + n0 - row0) % rowHeaderStyleModel.AltRowCount, style);
                                        FarPoint.Win.Spread.CellType.IEditor editor = style.Editor;
                                        // A value is written only when the editor is null or
                                        // accepts it, and SetValue failures are swallowed.
                                        if (editor == null || editor.IsValid(value))
                                        {
                                            try
                                            {
                                                rowHeaderDataModel.SetValue(i_1, k, value);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            // Regrouping is suspended during the body data writes and restored in
                            // the finally block, as in the column branch.
                            FarPoint.Win.Spread.Model.GroupDataModel gdm = dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                            bool wasGroupsDirty = false;
                            bool wasSuspendGrouping = false;
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && gdm != null)
                            {
                                wasGroupsDirty = gdm.groupsDirty;
                                wasSuspendGrouping = gdm.SuspendGrouping;
                                gdm.SuspendGrouping = true;
                            }
                            try
                            {
                                // Body data is copied cell by cell across every column of each row
                                // pair.
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !dataDone)
                                {
                                    for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                    {
                                        int i_0 = GetModelRowFromViewRow(n0);
                                        int i_1 = GetModelRowFromViewRow(n1);
                                        if (dataModel is FarPoint.Win.Spread.Model.IExpressionSupport && !copyValueAndFormatOnly)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).SetExpression(i_1, -1, ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).GetExpression(i_0, -1));
                                        }
                                        for (int k = 0; k < dataModel.ColumnCount; k++)
                                        {
                                            object value = dataModel.GetValue(i_0, k);
                                            if (!copyValueAndFormatOnly)
                                            {
                                                dataModel.SetNote(i_1, k, dataModel.GetNote(i_0, k));
                                                dataModel.SetTag(i_1, k, dataModel.GetTag(i_0, k));
                                                if (dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                {
                                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).SetExpression(i_1, k, ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).GetExpression(i_0, k));
                                                }
                                            }
                                            // This uses the same destination view-row alternation
                                            // as the row header pass.
                                            styleModel.GetCompositeInfo(i_1, k, (row1 + n0 - row0) % styleModel.AltRowCount, style);
                                            FarPoint.Win.Spread.CellType.IEditor editor = style.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(i_1, k, value);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }
                                // Direct styles are copied with the row-level entry at column -1
                                // first, then each cell of the row, for the row header and then
                                // for the body.
                                if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                                {
                                    if (!rowHeaderStyleDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelRowFromViewRow(n0);
                                            int i_1 = GetModelRowFromViewRow(n1);
                                            rowHeaderStyleModel.GetDirectInfo(i_0, -1, style);
                                            rowHeaderStyleModel.SetDirectInfo(i_1, -1, style);
                                            for (int k = 0; k < rowHeaderDataModel.ColumnCount; k++)
                                            {
                                                rowHeaderStyleModel.GetDirectInfo(i_0, k, style);
                                                rowHeaderStyleModel.SetDirectInfo(i_1, k, style);
                                            }
                                        }
                                    }
                                    if (!styleDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelRowFromViewRow(n0);
                                            int i_1 = GetModelRowFromViewRow(n1);
                                            styleModel.GetDirectInfo(i_0, -1, style);
                                            styleModel.SetDirectInfo(i_1, -1, style);
                                            for (int k = 0; k < dataModel.ColumnCount; k++)
                                            {
                                                styleModel.GetDirectInfo(i_0, k, style);
                                                styleModel.SetDirectInfo(i_1, k, style);
                                            }
                                        }
                                    }
                                }
                                // Axis properties are copied one by one for each row pair.
                                if ((options & ModifierFlags.Meta) == ModifierFlags.Meta && !rowAxisDone)
                                {
                                    for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                    {
                                        int i_0 = GetModelRowFromViewRow(n0);
                                        int i_1 = GetModelRowFromViewRow(n1);
                                        rowAxisModel.SetMergePolicy(i_1, rowAxisModel.GetMergePolicy(i_0));
                                        rowAxisModel.SetPageBreak(i_1, rowAxisModel.GetPageBreak(i_0));
                                        rowAxisModel.SetResizable(i_1, rowAxisModel.GetResizable(i_0));
                                        rowAxisModel.SetSize(i_1, rowAxisModel.GetSize(i_0));
                                        rowAxisModel.SetSortIndicator(i_1, rowAxisModel.GetSortIndicator(i_0));
                                        rowAxisModel.SetTag(i_1, rowAxisModel.GetTag(i_0));
                                        rowAxisModel.SetVisible(i_1, rowAxisModel.GetVisible(i_0));
                                    }
                                }
                                // Spans are rebuilt per cell and re-added at the destination only
                                // where the source cell is the span's anchor.
                                if ((options & ModifierFlags.Alt) == ModifierFlags.Alt)
                                {
                                    if (!rowHeaderSpanDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelRowFromViewRow(n0);
                                            int i_1 = GetModelRowFromViewRow(n1);
                                            for (int k = 0; k < rowHeaderDataModel.ColumnCount; k++)
                                            {
                                                FarPoint.Win.Spread.Model.CellRange x = rowHeaderSpanModel.Find(i_0, k);
                                                rowHeaderSpanModel.Remove(i_1, k);
                                                if (x != null && x.Row == i_0 && x.Column == k)
                                                {
                                                    rowHeaderSpanModel.Add(i_1, k, x.RowCount, x.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                    if (!spanDone)
                                    {
                                        for (int n0 = srcStart, n1 = dstStart; n0 != srcEnd; n0 += step, n1 += step)
                                        {
                                            int i_0 = GetModelRowFromViewRow(n0);
                                            int i_1 = GetModelRowFromViewRow(n1);
                                            for (int k = 0; k < dataModel.ColumnCount; k++)
                                            {
                                                FarPoint.Win.Spread.Model.CellRange x = spanModel.Find(i_0, k);
                                                spanModel.Remove(i_1, k);
                                                if (x != null && i_0 == x.Row && k == x.Column)
                                                {
                                                    spanModel.Add(i_1, k, x.RowCount, x.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // The grouping state is restored and regrouped if dirty, as in the
                                // column branch.
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && gdm != null)
                                {
                                    gdm.SuspendGrouping = wasSuspendGrouping;
                                    if (gdm.groupsDirty)
                                        gdm.Group(gdm.SortInfo, gdm.GroupComparer);
                                    gdm.groupsDirty = wasGroupsDirty;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Cell-block branch. The bulk path needs both RowIndexes and ColumnIndexes to
                    // be empty.
                    if (RowIndexes.Count == 0 && ColumnIndexes.Count == 0)
                    {
                        if (isWorksheetModel)
                        {
                            // Data is copied through CopyInternal only with Shift set outside
                            // value-only mode.
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly)
                            {
                                worksheetModel.CopyInternal(row0, col0, row1, col1, rowCount, colCount, opt, copyValueAndFormatOnly, out copied);
                                if (TableModel.Count > 0)
                                    TableModel.RefreshRange(row1, col1, rowCount, colCount);
                                // With Mask also set, CopyNonScData is called over the same block
                                // after CopyInternal.
                                if ((options & ModifierFlags.Mask) != 0)
                                {
                                    worksheetModel.CopyNonScData(row0, col0, row1, col1, rowCount, colCount, worksheetModel, true, false, true);
                                }
                            }
                            // Formatting is copied through the worksheet when CopyInternal did not
                            // run or failed, outside value-only mode.
                            if (!copied && !copyValueAndFormatOnly)
                            {
                                ManipulationOptions opt2 = ManipulationOptions.Formatting | (copyForClipboard ? CopyManipulationOptions : default(ManipulationOptions));
                                // DataValidations is added only when options equals exactly
                                // Control|Alt|Meta|Super|Hyper|Extra|Mask. Any other set, even one
                                // with a single flag more or less, leaves it out.
                                if ((options & ModifierFlags.Extra) != 0 && options == (ModifierFlags.Control | ModifierFlags.Alt | ModifierFlags.Meta | ModifierFlags.Super | ModifierFlags.Hyper | ModifierFlags.Extra | ModifierFlags.Mask))
                                {
                                    opt2 |= ManipulationOptions.DataValidations;
                                }
                                copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(row0, col0, row1, col1, rowCount, colCount, opt2, (GrapeCity.Spreadsheet.Worksheet)null));
                            }
                            // Data counts as done for a worksheet model unless the call is
                            // value-only, in which case the fallback data pass can still run.
                            if (!copyValueAndFormatOnly)
                                dataDone = true;
                        }
                        else
                        {
                            copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(row0, col0, row1, col1, rowCount, colCount, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                        }
                        // Unlike the whole-row and whole-column branches, value-only mode does not
                        // throw here even when copied is false.
                        if (!copyValueAndFormatOnly && !copied)
                            ActionExceptions.ThrowIfFailed<object>(ref result);
                        bool wasMovingRange = isMovingRange;
                        isMovingRange = true;
                        // The body data model copies the block in one call when it supports
                        // IRangeSupport; a worksheet data model is only marked done.
                        if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly && dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (!isWorksheetModel)
                                ((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).Copy(row0, col0, row1, col1, rowCount, colCount);
                            dataDone = true;
                        }
                        if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!(styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(row0, col0, row1, col1, rowCount, colCount);
                                // styleDone follows copied, so a failed or skipped worksheet copy
                                // leaves the styles to the fallback passes. For example, with a
                                // worksheet model in value-only mode neither worksheet copy runs,
                                // copied stays false, and the style passes below run.
                                styleDone = copied;
                            }
                            if (isWorksheetModel)
                            {
                                sparklineDone = true;
                            }
                            else if (!sparklineDone && sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)sparklineContainer).Copy(row0, col0, row1, col1, rowCount, colCount);
                                sparklineDone = true;
                            }
                        }
                        // With Alt, a range-capable span model copies the block in one call.
                        if ((options & ModifierFlags.Alt) == ModifierFlags.Alt && spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            ((FarPoint.Win.Spread.Model.IRangeSupport)spanModel).Copy(row0, col0, row1, col1, rowCount, colCount);
                            spanDone = true;
                        }
                        // Sticky notes are copied with Control for non-worksheet models.
                        if (!isWorksheetModel && (options & ModifierFlags.Control) == ModifierFlags.Control)
                            CopyStickyNoteBlock(row0, col0, row1, col1, rowCount, colCount);
                        isMovingRange = wasMovingRange;
                        // Notes are refreshed for each destination cell, rowCount times colCount
                        // calls; a 4 by 3 block gives 12.
                        if (!isWorksheetModel && (options & ModifierFlags.Control) == ModifierFlags.Control && !isMovingRange && AutoUpdateNotes)
                        {
                            for (int i = row1; i < row1 + rowCount; ++i)
                                for (int j = col1; j < col1 + colCount; ++j)
                                    UpdateNotes(i, j);
                        }
                    }
                    // Cell completeness covers body data, body style plus sparklines, and body
                    // spans; there is no header, footer or axis part here.
                    bool dataComplete = (options & ModifierFlags.Shift) != ModifierFlags.Shift || (((options & ModifierFlags.Shift) == ModifierFlags.Shift) && dataDone);
                    bool styleComplete = (options & ModifierFlags.Control) != ModifierFlags.Control || (((options & ModifierFlags.Control) == ModifierFlags.Control) && styleDone && sparklineDone);
                    bool spanComplete = (options & ModifierFlags.Alt) != ModifierFlags.Alt || (((options & ModifierFlags.Alt) == ModifierFlags.Alt) && spanDone);
                    if (!(dataComplete && styleComplete && spanComplete))
                    {
                        int rowSrcStart, rowDstStart, rowSrcEnd, rowStep;
                        // Row and column directions are chosen independently. For example, row0 =
                        // 0 and row1 = 1 run rows last to first, while col0 = 3 and col1 = 1 run
                        // columns first to last.
                        if (row0 < row1)
                        {
                            rowSrcStart = row0 + rowCount - 1;
                            rowDstStart = row1 + rowCount - 1;
                            rowSrcEnd = row0 - 1;
                            rowStep = -1;
                        }
                        else
                        {
                            rowSrcStart = row0;
                            rowDstStart = row1;
                            rowSrcEnd = row0 + rowCount;
                            rowStep = 1;
                        }
                        int colSrcStart, colDstStart, colSrcEnd, colStep;
                        // For columns, col0 = 1, col1 = 2 and colCount = 3 give the pairs 3 to 4,
                        // 2 to 3, then 1 to 2.
                        if (col0 < col1)
                        {
                            colSrcStart = col0 + colCount - 1;
                            colDstStart = col1 + colCount - 1;
                            colSrcEnd = col0 - 1;
                            colStep = -1;
                        }
                        else
                        {
                            colSrcStart = col0;
                            colDstStart = col1;
                            colSrcEnd = col0 + colCount;
                            colStep = 1;
                        }

                        // Cell by cell, each view row and column is mapped to its model index and
                        // the worksheet copy is repeated for one cell at a time.
                        for (int n0 = rowSrcStart, n1 = rowDstStart; n0 != rowSrcEnd; n0 += rowStep, n1 += rowStep)
                        {
                            int i_0 = GetModelRowFromViewRow(n0);
                            int i_1 = GetModelRowFromViewRow(n1);
                            for (int n2 = colSrcStart, n3 = colDstStart; n2 != colSrcEnd; n2 += colStep, n3 += colStep)
                            {
                                int i_2 = GetModelColumnFromViewColumn(n2);
                                int i_3 = GetModelColumnFromViewColumn(n3);
                                // For a worksheet model, the formatting copy runs only while
                                // copied is false at that point, outside value-only mode.
                                if (isWorksheetModel)
                                {
                                    if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly)
                                    {
                                        worksheetModel.CopyInternal(i_0, i_2, i_1, i_3, 1, 1, opt, copyValueAndFormatOnly, out copied);
                                    }
                                    if (!copied && !copyValueAndFormatOnly)
                                        copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(i_0, i_2, i_1, i_3, 1, 1, ManipulationOptions.Formatting | (copyForClipboard ? CopyManipulationOptions : default(ManipulationOptions)), (GrapeCity.Spreadsheet.Worksheet)null));
                                }
                                else
                                {
                                    copied = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Copy(i_0, i_2, i_1, i_3, 1, 1, opt, (GrapeCity.Spreadsheet.Worksheet)null));
                                }
                                // Outside value-only mode, a failed cell copy throws through
                                // ThrowIfFailed and stops the loop.
                                if (!copyValueAndFormatOnly && !copied)
                                    ActionExceptions.ThrowIfFailed<object>(ref result);
                                // The range-capable data and style copies sit inside the Shift
                                // block, so the style copy here runs only when Shift and Control
                                // are both set. Each is made on the first cell pair and then
                                // marked done.
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !copyValueAndFormatOnly)
                                {
                                    if (!dataDone && dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                    {
                                        if (!isWorksheetModel)
                                            ((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).Copy(i_0, i_2, i_1, i_3, 1, 1);
                                        dataDone = true;
                                    }
                                    if ((options & ModifierFlags.Control) == ModifierFlags.Control && !styleDone && styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                    {
                                        if (!(styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                            ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(i_0, i_2, i_1, i_3, 1, 1);
                                        styleDone = true;
                                    }
                                }
                            }
                        }
                        // Style and sparkline range copies still outstanding are made cell by cell
                        // in the overlap-safe order.
                        if ((options & ModifierFlags.Control) == ModifierFlags.Control)
                        {
                            if (!styleDone && styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = rowSrcStart, n1 = rowDstStart; n0 != rowSrcEnd; n0 += rowStep, n1 += rowStep)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    for (int n2 = colSrcStart, n3 = colDstStart; n2 != colSrcEnd; n2 += colStep, n3 += colStep)
                                    {
                                        int i_2 = GetModelColumnFromViewColumn(n2);
                                        int i_3 = GetModelColumnFromViewColumn(n3);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)styleModel).Copy(i_0, i_2, i_1, i_3, 1, 1);
                                    }
                                }
                                styleDone = true;
                            }
                            if (isWorksheetModel)
                            {
                                sparklineDone = true;
                            }
                            else if (!sparklineDone && sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                for (int n0 = rowSrcStart, n1 = rowDstStart; n0 != rowSrcEnd; n0 += rowStep, n1 += rowStep)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    for (int n2 = colSrcStart, n3 = colDstStart; n2 != colSrcEnd; n2 += colStep, n3 += colStep)
                                    {
                                        int i_2 = GetModelColumnFromViewColumn(n2);
                                        int i_3 = GetModelColumnFromViewColumn(n3);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)sparklineContainer).Copy(i_0, i_2, i_1, i_3, 1, 1);
                                    }
                                }
                                sparklineDone = true;
                            }
                        }
                        // The span range copy is made cell by cell when it is still outstanding.
                        if ((options & ModifierFlags.Alt) == ModifierFlags.Alt && !spanDone && spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int n0 = rowSrcStart, n1 = rowDstStart; n0 != rowSrcEnd; n0 += rowStep, n1 += rowStep)
                            {
                                int i_0 = GetModelRowFromViewRow(n0);
                                int i_1 = GetModelRowFromViewRow(n1);
                                for (int n2 = colSrcStart, n3 = colDstStart; n2 != colSrcEnd; n2 += colStep, n3 += colStep)
                                {
                                    int i_2 = GetModelColumnFromViewColumn(n2);
                                    int i_3 = GetModelColumnFromViewColumn(n3);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)spanModel).Copy(i_0, i_2, i_1, i_3, 1, 1);
                                }
                            }
                            spanDone = true;
                        }
                        // This is the second completeness check; sparklines are not part of it.
                        dataComplete = (options & ModifierFlags.Shift) != ModifierFlags.Shift || (((options & ModifierFlags.Shift) == ModifierFlags.Shift) && dataDone);
                        styleComplete = (options & ModifierFlags.Control) != ModifierFlags.Control || (((options & ModifierFlags.Control) == ModifierFlags.Control) && styleDone);
                        spanComplete = (options & ModifierFlags.Alt) != ModifierFlags.Alt || (((options & ModifierFlags.Alt) == ModifierFlags.Alt) && spanDone);
                        // Manual pass for models without range support, covering data, direct
                        // styles and spans.
                        if (!(dataComplete && styleComplete && spanComplete))
                        {
                            // Regrouping is suspended during data writes and restored in the
                            // finally block.
                            FarPoint.Win.Spread.Model.GroupDataModel gdm = dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                            bool wasGroupsDirty = false;
                            bool wasSuspendGrouping = false;
                            if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && gdm != null)
                            {
                                wasGroupsDirty = gdm.groupsDirty;
                                wasSuspendGrouping = gdm.SuspendGrouping;
                                gdm.SuspendGrouping = true;
                            }
                            try
                            {
                                // Body data is copied value by value, along with notes, tags and
                                // expressions outside value-only mode.
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && !dataDone)
                                {
                                    for (int n0 = rowSrcStart, n1 = rowDstStart; n0 != rowSrcEnd; n0 += rowStep, n1 += rowStep)
                                    {
                                        int i_0 = GetModelRowFromViewRow(n0);
                                        int i_1 = GetModelRowFromViewRow(n1);
                                        for (int n2 = colSrcStart, n3 = colDstStart; n2 != colSrcEnd; n2 += colStep, n3 += colStep)
                                        {
                                            int i_2 = GetModelColumnFromViewColumn(n2);
                                            int i_3 = GetModelColumnFromViewColumn(n3);
                                            object value = dataModel.GetValue(i_0, i_2);
                                            if (!copyValueAndFormatOnly)
                                            {
                                                dataModel.SetNote(i_1, i_3, dataModel.GetNote(i_0, i_2));
                                                dataModel.SetTag(i_1, i_3, dataModel.GetTag(i_0, i_2));
                                                if (dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                                {
                                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).SetExpression(i_1, i_3, ((FarPoint.Win.Spread.Model.IExpressionSupport)dataModel).GetExpression(i_0, i_2));
                                                }
                                            }
                                            // The alternating-row index uses the destination view
                                            // row, row1 + n0 - row0.
                                            styleModel.GetCompositeInfo(i_1, i_3, (row1 + n0 - row0) % styleModel.AltRowCount, style);
                                            FarPoint.Win.Spread.CellType.IEditor editor = style.Editor;
                                            // handled marks that the editor rejected the original
                                            // value, and valid says whether anything may be
                                            // written.
                                            bool handled = false;
                                            bool valid = true;
                                            if (editor != null && !editor.IsValid(value))
                                            {
                                                // An edit-based or rich text editor gets a chance to
                                                // parse the value's text form, and a null parse
                                                // result makes it invalid. Any other editor rejects
                                                // the value outright.
                                                if (editor is FarPoint.Win.Spread.CellType.EditBaseCellType || editor is FarPoint.Win.Spread.CellType.RichTextCellType)
                                                {
                                                    value = ((FarPoint.Win.Spread.CellType.BaseCellType)editor).Parse(value is string ? (string)value : value.ToString());
                                                    handled = true;
                                                    if (value == null)
                                                        valid = false;
                                                }
                                                else
                                                {
                                                    valid = false;
                                                    handled = true;
                                                }
                                            }
                                            try
                                            {
                                                // A valid value, parsed or original, is written. If
                                                // the editor rejected the original, an exception is
                                                // then thrown so the catch reports an edit error,
                                                // even when a parsed replacement was stored.
                                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift)
                                                {
                                                    if (valid)
                                                        dataModel.SetValue(i_1, i_3, value);
                                                    if (handled)
                                                        throw new Exception();
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // The error goes to the first spread view whose
                                                // owner contains focus; with no focused view,
                                                // nothing is reported.
                                                SpreadView focusedView = null;
                                                foreach (SpreadView sv in spreadViews)
                                                {
                                                    if (sv.Owner.ContainsFocus)
                                                    {
                                                        focusedView = sv;
                                                        break;
                                                    }
                                                }
                                                // RaiseErrorWithDefaults is tried first, and
                                                // RaiseEditError runs only when it returns false. n1
                                                // and n3 are the destination's view coordinates.
                                                if (focusedView != null && !focusedView.Owner.RaiseErrorWithDefaults(focusedView, true, EditError.InvalidCellData, n1, n3, "Invalid value.", ex, false))
                                                    focusedView.Owner.RaiseEditError(focusedView, EditError.InvalidCellData, n1, n3);
                                            }
                                        }
                                    }
                                }
                                // Direct styles are copied cell by cell when no range copy handled
                                // them.
                                if ((options & ModifierFlags.Control) == ModifierFlags.Control && !styleDone)
                                {
                                    for (int n0 = rowSrcStart, n1 = rowDstStart; n0 != rowSrcEnd; n0 += rowStep, n1 += rowStep)
                                    {
                                        int i_0 = GetModelRowFromViewRow(n0);
                                        int i_1 = GetModelRowFromViewRow(n1);
                                        for (int n2 = colSrcStart, n3 = colDstStart; n2 != colSrcEnd; n2 += colStep, n3 += colStep)
                                        {
                                            int i_2 = GetModelColumnFromViewColumn(n2);
                                            int i_3 = GetModelColumnFromViewColumn(n3);
                                            styleModel.GetDirectInfo(i_0, i_2, style);
                                            styleModel.SetDirectInfo(i_1, i_3, style);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // The grouping state is restored, and groups are rebuilt if the
                                // writes dirtied them.
                                if ((options & ModifierFlags.Shift) == ModifierFlags.Shift && gdm != null)
                                {
                                    gdm.SuspendGrouping = wasSuspendGrouping;
                                    if (gdm.groupsDirty)
                                        gdm.Group(gdm.SortInfo, gdm.GroupComparer);
                                    gdm.groupsDirty = wasGroupsDirty;
                                }
                            }
                            // Spans are rebuilt after grouping has been restored, outside the try.
                            // A span is added at the destination only where the source cell is its
                            // anchor.
                            if ((options & ModifierFlags.Alt) == ModifierFlags.Alt && !spanDone)
                            {
                                for (int n0 = rowSrcStart, n1 = rowDstStart; n0 != rowSrcEnd; n0 += rowStep, n1 += rowStep)
                                {
                                    int i_0 = GetModelRowFromViewRow(n0);
                                    int i_1 = GetModelRowFromViewRow(n1);
                                    for (int n2 = colSrcStart, n3 = colDstStart; n2 != colSrcEnd; n2 += colStep, n3 += colStep)
                                    {
                                        int i_2 = GetModelColumnFromViewColumn(n2);
                                        int i_3 = GetModelColumnFromViewColumn(n3);
                                        FarPoint.Win.Spread.Model.CellRange x = spanModel.Find(i_0, i_2);
                                        spanModel.Remove(i_1, i_3);
                                        if (x != null && x.Row == i_0 && x.Column == i_2)
                                        {
                                            spanModel.Add(i_1, i_3, x.RowCount, x.ColumnCount);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Every view repaints the destination area. Whole-column copies pass row1 = -1
                // with rowCount, and whole-row copies pass col1 = -1. This also runs when the bulk
                // path was skipped, but not after the early return or when the indexes fail
                // validation.
                foreach (SpreadView sv in spreadViews)
                    sv.InvalidateCells(row1, col1, rowCount, colCount);
            }
        }

    }
}
