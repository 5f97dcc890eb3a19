/*
 * Clears a rectangle of a spreadsheet view: whole columns, whole rows, the whole sheet, or a plain
 * block of cells. It acts on the sheet's models for cell data, column and row headers, column
 * footers, styles, spans, axis settings, sparklines, the filter bar, drawings and the sheet
 * corner. ClearRangeCore first turns the clipboard option into a manipulation option set and,
 * where one applies, routes the clear through ClearRangeInternal. It then tries bulk range
 * interfaces on each model, then per-column or per-row calls through view-to-model index mapping,
 * and last cell-by-cell setters, with local done flags letting a later tier skip a model an
 * earlier tier marked. Recalculation is batched around the whole call, and grouping on the data
 * model is suspended during it and restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
#pragma warning disable 1591
namespace FarPoint.Win.Spread
{
	//--------------------------------------
	//SheetView
	//--------------------------------------
	public partial class SheetView
		: Component, ICloneable, ISerializeDrawing, ISerializePresentation, ISerializePresentation2, ISerializeSupport, ISerializeSupport3, ISerializeSettings, ISerializeStyles, ISerializeStyles2, ISerializeData, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, global::IImportState, ISupportInitialize, System.ComponentModel.ICustomTypeDescriptor, IRangeGroupSupport, IFilterSupport
    {
        /// <summary>
        /// Clears one area of the sheet. A -1 in row or column means whole columns or whole rows,
        /// and -1 in both means the whole sheet, including the corner. A count of -1 means "to the
        /// end". The work is split into three branches: row == -1 for columns, column == -1 for
        /// rows, and neither for a plain cell block. The both -1 case goes through the first two
        /// branches and then the corner block.
        /// </summary>
        internal void ClearRangeCore(int row, int column, int rowCount, int columnCount, bool dataOnly, ClipboardCopyOptions copyOptions, bool reserved, bool dontNotify = false)
        {
            // The *Done and *Cleared flags record which models have already been handled by a bulk
            // range call. Later per-column or per-row loops then skip them, so no model is cleared
            // twice.
            bool dataCleared = false;
            // This stays true from the first successful ClearRangeInternal call to the end of the
            // method, and each later manipulation fallback checks it first. In a whole-sheet clear
            // with no ColumnIndexes, the single call in the column branch passes -1 for every
            // coordinate. The row branch then finds rangeCleared true and does not send the same
            // request again.
            bool rangeCleared = false;
            // Set only when the row header is a SubDefaultSheetDataModel and has cleared itself.
            // The row header data, style and span checks then still mark their flags done but skip
            // their own Clear calls, so the sub model is not cleared a second time through its
            // interfaces.
            bool rowHeaderCleared = false;
            // Same role for the column header. Once a SubDefaultSheetDataModel header has cleared
            // itself with the full options, the header data, style and span steps only set their
            // done flags.
            bool columnHeaderCleared = false;
            // Same role for the column footer, which is read through ColumnFooterDataModel2. The
            // footer data, style and span steps then only set their done flags.
            bool columnFooterCleared = false;
            // columnHeaderDone, columnFooterDone and dataCleared together gate every early exit of
            // the column branch. The style, span, axis and sparkline flags are required there too,
            // unless dataOnly is true.
            bool columnHeaderDone = false;
            // Gates the per-row and cell-by-cell fallbacks for row header data in the row branch.
            // The first tier that finds a matching interface sets it.
            bool rowHeaderDone = false;
            bool columnHeaderStyleDone = false;
            // Set right after the bulk FilterBar.ClearRange call. The per-column filter bar loop
            // checks it before running.
            bool filterBarDone = false;
            bool columnHeaderSpanDone = false;
            // Only set when the column axis model is IMovable. It also decides whether the column
            // branch refreshes drawings at its end.
            bool columnAxisDone = false;
            bool columnFooterDone = false;
            bool columnFooterStyleDone = false;
            bool columnFooterSpanDone = false;
            bool rowHeaderStyleDone = false;
            bool rowHeaderSpanDone = false;
            bool rowAxisDone = false;
            // styleDone and spanDone are shared by all branches. The later per-row and
            // cell-by-cell style and span steps check them, so a model the column branch already
            // marked is not cleared again at those tiers.
            bool styleDone = false;
            bool spanDone = false;
            // Only read in the AsStringSkipHidden paths, to fetch the active skin's default header
            // row height, footer row height or row-header column width. When it is null, -1 is
            // passed as that default instead.
            RalraNo spread = GetFirstOwnerSpread();
            // Sparklines are only removed when the option is Everything. With any other option, or
            // with no container, they count as already done from the start.
            bool sparklinesDone = this.sparklineContainer == null || copyOptions != ClipboardCopyOptions.All;
            // An index below -1 or past the model's extent makes the whole call do nothing. An
            // index of -1 is allowed because it stands for the whole axis.
            if (-1 <= row && row < this.dataModel.RowCount && -1 <= column && column < this.dataModel.ColumnCount)
            {
                // These four are shared loop variables for every branch. In header, corner and
                // fallback loops viewRow and viewColumn often index a model directly, so the name
                // does not always tell whether an index was mapped.
                int modelRow;
                int modelColumn;
                int viewRow;
                int viewColumn;
                // Recalculation batching is tied to this workbook set. No model is changed before
                // the batch below is opened.
                GrapeCity.Spreadsheet.IWorkbookSet workbookSet = worksheet.OwnerWorkbookSet;
                // Recalculation is batched for the whole clear. The finally block always ends the
                // batch, including on the early returns below.
                workbookSet.InitializeBatching();
                try
                {
                    // The counts are clamped so the range never runs past the model. Example: row
                    // 95, rowCount 10, RowCount 100 gives rowCount 5.
                    if (row != -1 && (row + rowCount) > this.dataModel.RowCount)
                    {
                        rowCount = this.dataModel.RowCount - row;
                    }
                    // A count of -1 is never cut by these checks. After the entry test, row − 1
                    // and column − 1 are always below the model's extent, so -1 survives and still
                    // means the rest of the axis. Example: column 8, columnCount 5 and ColumnCount
                    // 10 give columnCount 2.
                    if (column != -1 && (column + columnCount) > this.dataModel.ColumnCount)
                    {
                        columnCount = this.dataModel.ColumnCount - column;
                    }
                    // Example: column 3 and columnCount 4 give startColumn 3 and endColumn 7;
                    // column -1 and columnCount -1 give 0 and ColumnCount. These derived bounds
                    // drive every loop that walks startColumn to endColumn and every
                    // RefreshShapesInRange call. The bulk calls receive the raw column and
                    // columnCount instead.
                    int startColumn = (column != -1) ? column : 0;
                    int startRow = (row != -1) ? row : 0;
                    // endColumn and endRow are exclusive bounds. A count of -1 makes the range run
                    // to the model's full extent.
                    int endColumn = (columnCount != -1) ? (startColumn + columnCount) : this.dataModel.ColumnCount;
                    // Example: row -1 and rowCount -1 give startRow 0 and endRow RowCount. A
                    // whole-column clear therefore walks every row in the loops that use these
                    // bounds.
                    int endRow = (rowCount != -1) ? (startRow + rowCount) : this.dataModel.RowCount;
                    if (!dataOnly)
                    {
                        // Drawings are only touched for whole-row or whole-column clears, and only
                        // when more than data is being cleared.
                        if (row == -1 || column == -1)
                        {
                            // This runs before any data or formatting is removed and before a
                            // branch is chosen. It happens once per call, even for a whole-sheet
                            // clear that passes through both axis branches.
                            DrawingContainer.MoveShapes(row, column, -1, -1, rowCount, ColumnCount);
                        }
                    }
                    // In the cell-by-cell loops, clearRow is reset to true at the top of each row.
                    // It is turned off for rows the data model reports as group headers or group
                    // footers.
                    bool clearRow = true;
                    // Every grouping restore checks this flag, including those at the early exits.
                    // Only the Formulas cell-by-cell paths set it false, and a model suspended
                    // above then stays suspended after the call.
                    bool restoreGrouping = true;
                    // Holds the model's own SuspendGrouping value from before the call. It stays
                    // false when the data model lacks IGroupSupport2, and the restore code never
                    // reads it in that case.
                    bool suspendGrouping = false;
                    // Null when the data model lacks IGroupFooterSupport. The cell-by-cell loops
                    // then treat every row as clearable.
                    FarPoint.Win.Spread.Model.IGroupFooterSupport footerSupport = this.dataModel as FarPoint.Win.Spread.Model.IGroupFooterSupport;
                    // Null when the data model lacks IGroupSupport2. Grouping is then neither
                    // suspended nor restored anywhere in the method.
                    FarPoint.Win.Spread.Model.IGroupSupport2 groupSupport = this.dataModel as FarPoint.Win.Spread.Model.IGroupSupport2;
                    // Grouping is suspended while cells change, and the previous state is saved so
                    // the end of the method can restore it.
                    if (groupSupport != null)
                    {
                        suspendGrouping = groupSupport.SuspendGrouping;
                        groupSupport.SuspendGrouping = true;
                    }
                    // useManipulation becomes true for All, Formatting, Values, AsString and
                    // Formulas. Any other option, AsStringSkipHidden among them, leaves it false.
                    // In that case no ClearRangeInternal call is made and only the model-level
                    // paths run.
                    bool useManipulation = false;
                    // When no branch below matches, options keep this All value. It still reaches
                    // the SubDefaultSheetDataModel Clear calls and makes clearsContent true, even
                    // though ClearRangeInternal is skipped.
                    GrapeCity.Spreadsheet.ManipulationOptions options = GrapeCity.Spreadsheet.ManipulationOptions.All;
                    // The dataOnly path with All clears values and formulas but not
                    // formatting.
                    if (dataOnly && copyOptions == ClipboardCopyOptions.All)
                    {
                        options = GrapeCity.Spreadsheet.ManipulationOptions.Values | GrapeCity.Spreadsheet.ManipulationOptions.Formulas;
                        useManipulation = true;
                    }
                    else if (copyOptions == ClipboardCopyOptions.All)
                    {
                        options = GrapeCity.Spreadsheet.ManipulationOptions.All;
                        // On a GroupDataModel, Everything is cut down to formatting only. The data
                        // itself is then cleared by the model-specific paths further down.
                        if (this.dataModel is FarPoint.Win.Spread.Model.GroupDataModel)
                        {
                            options = GrapeCity.Spreadsheet.ManipulationOptions.Formatting;
                        }
                        useManipulation = true;
                    }
                    else if (copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        // Formatting alone carries neither the Values nor the Formulas bit, so
                        // clearsContent comes out false for it.
                        options = GrapeCity.Spreadsheet.ManipulationOptions.Formatting;
                        useManipulation = true;
                    }
                    else if ((copyOptions == ClipboardCopyOptions.Values) || (copyOptions == ClipboardCopyOptions.AsString))
                    {
                        // Values and AsString share the option set of the dataOnly case. isValues
                        // below groups the same two options for the model-level paths.
                        options = GrapeCity.Spreadsheet.ManipulationOptions.Values | GrapeCity.Spreadsheet.ManipulationOptions.Formulas;
                        useManipulation = true;
                    }
                    else if (copyOptions == ClipboardCopyOptions.Formulas)
                    {
                        // Formulas alone still counts as clearing content, because clearsContent
                        // tests the Formulas bit on its own.
                        options = GrapeCity.Spreadsheet.ManipulationOptions.Formulas;
                        useManipulation = true;
                    }
                    if (dontNotify)
                    {
                        // The flag is OR-ed onto whichever set was chosen, so it reaches
                        // ClearRangeInternal and the sub-model Clear calls. It does not affect
                        // clearsContent, which looks only at the Values and Formulas bits.
                        options |= GrapeCity.Spreadsheet.ManipulationOptions.DontNotifyOperationProcessed;
                    }
                    // clearsContent is true when the options include values or formulas.
                    // ClearRangeInternal is told whether cell content is affected.
                    bool clearsContent = ((options & GrapeCity.Spreadsheet.ManipulationOptions.Values) == GrapeCity.Spreadsheet.ManipulationOptions.Values) || ((options & GrapeCity.Spreadsheet.ManipulationOptions.Formulas) == GrapeCity.Spreadsheet.ManipulationOptions.Formulas);
                    // worksheetModel may be null here. It is passed to every ClearRangeInternal
                    // call as it is.
                    FarPoint.Win.Spread.Model.WorksheetDataModel worksheetModel = this.dataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                    // A successful ClearRangeInternal marks the data cleared only when this is
                    // true. For other model types the data still goes through their own interfaces
                    // or setters afterwards.
                    bool isWorksheetModel = worksheetModel != null;
                    // Formatting is cleared for Everything (unless dataOnly) and for Formatting.
                    bool clearFormatting = (!dataOnly && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting;
                    // isValues lets Values and AsString take the same IClearDataSupport and
                    // SetValue paths in headers, footers and the corner.
                    bool isValues = (copyOptions == ClipboardCopyOptions.Values) || (copyOptions == ClipboardCopyOptions.AsString);
                    // Whole-column clear.
                    if (row == -1)
                    {
                        // Filter and sort state is reset only when more than data is cleared and
                        // the option is All or Formatting. Every other option leaves it in place.
                        if (!dataOnly)
                        {
                            if ((copyOptions == ClipboardCopyOptions.All) || (copyOptions == ClipboardCopyOptions.Formatting))
                            {
                                // This CellRange keeps row -1 from the call, so it spans whole
                                // columns. It is used only for the Contains test against the sort
                                // range.
                                FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                                // If the cleared columns contain the auto-filter sort range, the
                                // sort info is dropped so it does not point at cleared columns.
                                if (HasAutoFilterSort())
                                {
                                    // The sort range comes from the worksheet's AutoFilter.Sort
                                    // and is wrapped in a CellRange so the two ranges can be
                                    // compared.
                                    FarPoint.Win.Spread.Model.CellRange sortRange = new FarPoint.Win.Spread.Model.CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
                                    if (range.Contains(sortRange))
                                    {
                                        EnhancedSortInfo = null;
                                    }
                                }
                                // The same clearFilter value goes to SetColumnRange and
                                // ClearFilteredColumns, and the sort indicator is set to shown on
                                // the same view columns. All three receive the raw column and
                                // columnCount, so a -1 reaches them unchanged.
                                bool clearFilter = true;
                                SetColumnRange(column, columnCount, false, clearFilter);
                                SetColumnShowSortIndicator(column, columnCount, true);
                                ClearFilteredColumns(column, columnCount, clearFilter);
                            }
                        }
                        // The bulk range calls are only used when ColumnIndexes.Count is 0.
                        // Otherwise each view column is mapped to its model column one at a time
                        // further down.
                        if (this.ColumnIndexes.Count == 0)
                        {
                            // With ColumnIndexes empty, the raw arguments go to ClearRangeInternal
                            // in one call, including row -1 and a possible column -1.
                            if (useManipulation)
                            {
                                // A false result from ClearRangeInternal stops the whole clear.
                                // The finally block still ends batching, but grouping is left
                                // suspended.
                                rangeCleared = ClearRangeInternal(worksheetModel, row, column, rowCount, columnCount, options, clearsContent);
                                if (!rangeCleared)
                                {
                                    return;
                                }
                                // After this call only a WorksheetDataModel counts as
                                // data-cleared. Other models leave dataCleared false, so the
                                // interface checks below still clear their cells.
                                if (isWorksheetModel)
                                {
                                    dataCleared = true;
                                }
                            }
                            // headerModel is a scratch variable. It first holds the header model
                            // for the SubDefaultSheetDataModel test and is then reused for the
                            // footer.
                            FarPoint.Win.Spread.Model.ISheetDataModel headerModel = this.columnHeaderDataModel;
                            FarPoint.Win.Spread.Model.SubDefaultSheetDataModel columnHeaderSubModel = headerModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                            // A SubDefaultSheetDataModel header clears itself with the full
                            // options. The checks below then skip their own calls but still mark
                            // their area as done.
                            if (columnHeaderSubModel != null)
                            {
                                // The sub model receives the raw coordinates and the same options
                                // as ClearRangeInternal, DontNotifyOperationProcessed included.
                                columnHeaderSubModel.Clear(row, column, rowCount, columnCount, options);
                                columnHeaderCleared = true;
                            }
                            // The footer is reached through ColumnFooterDataModel2, and that
                            // property is used for every footer data step in this method.
                            headerModel = this.ColumnFooterDataModel2;
                            FarPoint.Win.Spread.Model.SubDefaultSheetDataModel columnFooterSubModel = headerModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                            if (columnFooterSubModel != null)
                            {
                                columnFooterSubModel.Clear(row, column, rowCount, columnCount, options);
                                columnFooterCleared = true;
                            }
                            // Exactly one of three interfaces is used for header data, chosen by
                            // copyOptions: IRangeSupport for All, IClearDataSupport for Values or
                            // AsString, and IClearFormulasSupport for Formulas. AsStringSkipHidden
                            // matches none of them. The header then stays not done, and the
                            // visible-only loop further down clears it.
                            if ((copyOptions == ClipboardCopyOptions.All) && (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (!columnHeaderCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderDataModel).Clear(-1, column, -1, columnCount);
                                }
                                // The flag is set even when the sub model already did the work.
                                // Neither the per-column tier nor the cell-by-cell tier then
                                // touches the header again.
                                columnHeaderDone = true;
                            }
                            else if (isValues && (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                            {
                                if (!columnHeaderCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.columnHeaderDataModel).ClearData(-1, column, -1, columnCount);
                                }
                                columnHeaderDone = true;
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                            {
                                if (!columnHeaderCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.columnHeaderDataModel).ClearFormulas(-1, column, -1, columnCount);
                                }
                                columnHeaderDone = true;
                            }
                            // Footer data follows the same three-way choice as the header, with
                            // its own columnFooterCleared and columnFooterDone flags.
                            if ((copyOptions == ClipboardCopyOptions.All) && (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (!columnFooterCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.ColumnFooterDataModel2).Clear(-1, column, -1, columnCount);
                                }
                                columnFooterDone = true;
                            }
                            else if (isValues && (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IClearDataSupport))
                            {
                                if (!columnFooterCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.ColumnFooterDataModel2).ClearData(-1, column, -1, columnCount);
                                }
                                columnFooterDone = true;
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                            {
                                if (!columnFooterCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.ColumnFooterDataModel2).ClearFormulas(-1, column, -1, columnCount);
                                }
                                columnFooterDone = true;
                            }
                            // Formatting parts are cleared only when clearFormatting is true.
                            // Otherwise their flags stay false, which is why the exit checks
                            // ignore them under dataOnly.
                            if (clearFormatting)
                            {
                                // Header style is skipped when the SubDefaultSheetDataModel header
                                // already cleared itself. The style flag is still set, so no later
                                // tier repeats the work.
                                if (this.columnHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!columnHeaderCleared)
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderStyleModel).Clear(-1, column, -1, columnCount);
                                    }
                                    columnHeaderStyleDone = true;
                                }
                                // The filter bar has no interface test. Whenever formatting is
                                // cleared on this path, it is cleared in one call with the raw
                                // view column and count.
                                this.FilterBar.ClearRange(column, columnCount);
                                filterBarDone = true;
                                if (this.columnFooterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!columnFooterCleared)
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnFooterStyleModel).Clear(-1, column, -1, columnCount);
                                    }
                                    columnFooterStyleDone = true;
                                }
                                // Header spans follow the same rule as header styles: skipped
                                // after a sub-model clear, but marked done either way.
                                if (this.columnHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!columnHeaderCleared)
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderSpanModel).Clear(-1, column, -1, columnCount);
                                    }
                                    columnHeaderSpanDone = true;
                                }
                                if (this.columnFooterSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!columnFooterCleared)
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnFooterSpanModel).Clear(-1, column, -1, columnCount);
                                    }
                                    columnFooterSpanDone = true;
                                }
                                // IMovable.Clear takes a start and a count rather than four
                                // coordinates. When the axis model lacks IMovable the flag stays
                                // false, and each column's axis properties are reset one by one
                                // later in this branch.
                                if (this.columnAxisModel is FarPoint.Win.Spread.Model.IMovable)
                                {
                                    ((FarPoint.Win.Spread.Model.IMovable)this.columnAxisModel).Clear(column, columnCount);
                                    columnAxisDone = true;
                                }
                            }
                            // On a WorksheetDataModel, cell data is cleared only through
                            // ClearRangeInternal, never through these model interfaces.
                            if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                            {
                                // On a WorksheetDataModel this block is skipped, and dataCleared
                                // then depends only on ClearRangeInternal. Other models choose the
                                // interface by copyOptions in the same order as the headers.
                                if ((copyOptions == ClipboardCopyOptions.All) && (this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel).Clear(-1, column, -1, columnCount);
                                    dataCleared = true;
                                }
                                else if (isValues && (this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                                {
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.dataModel).ClearData(-1, column, -1, columnCount);
                                    dataCleared = true;
                                }
                                else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                                {
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.dataModel).ClearFormulas(-1, column, -1, columnCount);
                                    dataCleared = true;
                                }
                            }
                            if (clearFormatting)
                            {
                                if (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    // On a WorksheetStyleModel the style is not cleared directly
                                    // here. It is still marked done, since ClearRangeInternal's
                                    // formatting option covers it.
                                    if (!(this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel).Clear(-1, column, -1, columnCount);
                                    }
                                    styleDone = true;
                                }
                                // The span model is cleared in bulk whenever it supports ranges.
                                // Unlike the style model, no model type is exempted on this path.
                                if (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.spanModel).Clear(-1, column, -1, columnCount);
                                    spanDone = true;
                                }
                                // The sparkline clear also needs sparklinesDone to be false, which
                                // happens only for All with a container present. No sparkline step
                                // in this method runs under the Formatting option.
                                if ((this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport) && !sparklinesDone)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.sparklineContainer).Clear(-1, column, -1, columnCount);
                                    sparklinesDone = true;
                                }
                            }
                        }
                        // Early exit once every area has been handled by bulk calls. A non-bitwise
                        // && would behave the same, because every operand is a bool without side
                        // effects.
                        if ((column >= 0) & columnHeaderDone & dataCleared & columnFooterDone)
                        {
                            // The outer test needs column ≥ 0, so a whole-sheet clear never leaves
                            // here and always goes on to the row branch. With dataOnly only the
                            // three data flags count; otherwise every formatting flag must be set
                            // too. Example: All without dataOnly, on a sheet whose column axis
                            // model is not IMovable, leaves columnAxisDone false and falls
                            // through.
                            if (dataOnly || (columnHeaderStyleDone & columnHeaderSpanDone & columnFooterStyleDone & columnFooterSpanDone & sparklinesDone & columnAxisDone & styleDone & spanDone))
                            {
                                if (!dataOnly)
                                {
                                    // The refresh uses the derived bounds, so a row of -1 becomes
                                    // rows 0 to RowCount.
                                    DrawingContainer.RefreshShapesInRange(startRow, startColumn, endRow, endColumn);
                                }
                                // Returning here skips the grouping restore at the end of the
                                // method, so the same restore is repeated before the return.
                                if (restoreGrouping && (groupSupport != null))
                                {
                                    groupSupport.SuspendGrouping = suspendGrouping;
                                    if (!suspendGrouping)
                                    {
                                        // RegroupAffectedRows receives the raw row, which is -1 in
                                        // this branch, alongside the derived row and column
                                        // bounds.
                                        RegroupAffectedRows(groupSupport, startColumn, endColumn, row, startRow, endRow);
                                    }
                                }
                                return;
                            }
                        }
                        // Fallback when the bulk path did not run: the clear goes through the
                        // manipulation layer, either for the whole sheet or one model column at a
                        // time.
                        if (!rangeCleared & useManipulation)
                        {
                            // Column -1 with columnCount -1 means every column, so one whole-sheet
                            // call replaces the per-column loop.
                            if (column == -1 && columnCount == -1)
                            {
                                rangeCleared = ClearRangeInternal(worksheetModel, -1, -1, -1, -1, options, clearsContent);
                                if (!rangeCleared)
                                {
                                    return;
                                }
                                if (isWorksheetModel)
                                {
                                    dataCleared = true;
                                }
                            }
                            else
                            {
                                // Each view column is mapped to its model column separately,
                                // because sorting or moving can make the model columns
                                // non-contiguous.
                                for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                {
                                    // Each view column is converted to its model column and
                                    // cleared with a count of 1. Example: view columns 2 to 4
                                    // mapping to model columns 7, 3 and 5 give three calls, at 7,
                                    // 3 and 5.
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    rangeCleared = ClearRangeInternal(worksheetModel, -1, modelColumn, -1, 1, options, clearsContent);
                                    // A failed call returns at once. Columns cleared before it
                                    // stay cleared, and the remaining ones are left as they were.
                                    if (!rangeCleared)
                                    {
                                        return;
                                    }
                                    if (isWorksheetModel)
                                    {
                                        dataCleared = true;
                                    }
                                }
                            }
                        }
                        // Per-column tier for header data. With ColumnIndexes empty the same
                        // interface tests already ran above, so this tier only does work when
                        // ColumnIndexes is not empty. Each view column is mapped and cleared with
                        // a count of 1.
                        if (!columnHeaderDone && (copyOptions == ClipboardCopyOptions.All) && (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                        {
                            // The whole-axis case makes one call with -1 for every coordinate
                            // instead of looping.
                            if (column == -1 && columnCount == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderDataModel).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderDataModel).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            columnHeaderDone = true;
                        }
                        else if (!columnHeaderDone && isValues && (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IClearDataSupport)this.columnHeaderDataModel).ClearData(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.columnHeaderDataModel).ClearData(-1, modelColumn, -1, 1);
                                }
                            }
                            columnHeaderDone = true;
                        }
                        else if (!columnHeaderDone && (copyOptions == ClipboardCopyOptions.Formulas) && (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.columnHeaderDataModel).ClearFormulas(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.columnHeaderDataModel).ClearFormulas(-1, modelColumn, -1, 1);
                                }
                            }
                            columnHeaderDone = true;
                        }
                        // Footer data uses the same per-column tier as the header, including the
                        // whole-axis shortcut.
                        if (!columnFooterDone && (copyOptions == ClipboardCopyOptions.All) && (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IRangeSupport))
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)this.ColumnFooterDataModel2).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.ColumnFooterDataModel2).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            columnFooterDone = true;
                        }
                        else if (!columnFooterDone && isValues && (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IClearDataSupport))
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IClearDataSupport)this.ColumnFooterDataModel2).ClearData(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.ColumnFooterDataModel2).ClearData(-1, modelColumn, -1, 1);
                                }
                            }
                            columnFooterDone = true;
                        }
                        else if (!columnFooterDone && (copyOptions == ClipboardCopyOptions.Formulas) && (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.ColumnFooterDataModel2).ClearFormulas(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.ColumnFooterDataModel2).ClearFormulas(-1, modelColumn, -1, 1);
                                }
                            }
                            columnFooterDone = true;
                        }
                        // Per-column tier for data on models other than WorksheetDataModel.
                        // dataCleared guards each arm, so work already done by the bulk tier is
                        // not repeated.
                        if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                        {
                            if (!dataCleared && (copyOptions == ClipboardCopyOptions.All) && (this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                                dataCleared = true;
                            }
                            else if (!dataCleared && isValues && (this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.dataModel).ClearData(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IClearDataSupport)this.dataModel).ClearData(-1, modelColumn, -1, 1);
                                    }
                                }
                                dataCleared = true;
                            }
                            else if (!dataCleared && (copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.dataModel).ClearFormulas(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.dataModel).ClearFormulas(-1, modelColumn, -1, 1);
                                    }
                                }
                                dataCleared = true;
                            }
                        }
                        // Per-column tier for formatting. Each part runs only if its flag is still
                        // false, and most set their flag once they finish.
                        if (clearFormatting)
                        {
                            if (!columnHeaderStyleDone && (this.columnHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderStyleModel).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderStyleModel).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                                columnHeaderStyleDone = true;
                            }
                            // This loop passes mapped model columns to FilterBar.ClearRange one at
                            // a time. The bulk call above passed the view column and count
                            // instead.
                            if (!filterBarDone)
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    this.FilterBar.ClearRange(-1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        this.FilterBar.ClearRange(modelColumn, 1);
                                    }
                                }
                                filterBarDone = true;
                            }
                            if (!columnFooterStyleDone && (this.columnFooterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnFooterStyleModel).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnFooterStyleModel).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                                columnFooterStyleDone = true;
                            }
                            if (!columnHeaderSpanDone && (this.columnHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderSpanModel).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnHeaderSpanModel).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                                columnHeaderSpanDone = true;
                            }
                            if (!columnFooterSpanDone && (this.columnFooterSpanModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnFooterSpanModel).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.columnFooterSpanModel).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                                columnFooterSpanDone = true;
                            }
                            // The column axis is cleared per model column when it is IMovable. A
                            // count of 1 keeps each call to a single column.
                            if (!columnAxisDone && (this.columnAxisModel is FarPoint.Win.Spread.Model.IMovable))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IMovable)this.columnAxisModel).Clear(-1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IMovable)this.columnAxisModel).Clear(modelColumn, 1);
                                    }
                                }
                                columnAxisDone = true;
                            }
                            // A WorksheetStyleModel is marked done here with no call, whether or
                            // not it supports ranges; the bulk tier also required IRangeSupport.
                            if (this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                            {
                                styleDone = true;
                            }
                            else if (!styleDone && (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                            }
                            // Spans per column. A span model without IRangeSupport is left to the
                            // cell-by-cell removal below.
                            if (!spanDone && (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.spanModel).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.spanModel).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                                spanDone = true;
                            }
                            // Sparklines per column, again only while sparklinesDone is false,
                            // which needs the All option.
                            if (!sparklinesDone && (this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (column == -1 && columnCount == -1)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.sparklineContainer).Clear(-1, -1, -1, -1);
                                }
                                else
                                {
                                    for (viewColumn = column; viewColumn < (column + columnCount); viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.sparklineContainer).Clear(-1, modelColumn, -1, 1);
                                    }
                                }
                                sparklinesDone = true;
                            }
                        }
                        // Same exit test as before, now also counting parts finished by the
                        // per-column tier. Example: dataOnly with Values and ColumnIndexes set
                        // returns here when column ≥ 0 and the header, footer and data each found
                        // a matching interface.
                        if ((column >= 0) & columnHeaderDone & dataCleared & columnFooterDone)
                        {
                            if (dataOnly || (columnHeaderStyleDone & columnHeaderSpanDone & columnFooterStyleDone & columnFooterSpanDone & sparklinesDone & columnAxisDone & styleDone & spanDone))
                            {
                                if (!dataOnly)
                                {
                                    DrawingContainer.RefreshShapesInRange(startRow, startColumn, endRow, endColumn);
                                }
                                if (restoreGrouping && (groupSupport != null))
                                {
                                    groupSupport.SuspendGrouping = suspendGrouping;
                                    if (!suspendGrouping)
                                    {
                                        RegroupAffectedRows(groupSupport, startColumn, endColumn, row, startRow, endRow);
                                    }
                                }
                                return;
                            }
                        }
                        // Last fallback, used when a header model supports none of the range
                        // interfaces: every cell is cleared one by one.
                        if (!columnHeaderDone)
                        {
                            // For All, one SetExpression call with row -1 is made per column
                            // before the row loop. Each header cell then has its note, tag,
                            // expression and value set to null, in that order. The inner loop is
                            // bounded by the header model's own RowCount, not the sheet's.
                            if (copyOptions == ClipboardCopyOptions.All)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    if (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.columnHeaderDataModel).SetExpression(-1, modelColumn, null);
                                    }
                                    for (viewRow = 0; viewRow < this.columnHeaderDataModel.RowCount; viewRow++)
                                    {
                                        this.columnHeaderDataModel.SetNote(viewRow, modelColumn, null);
                                        this.columnHeaderDataModel.SetTag(viewRow, modelColumn, null);
                                        if (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)this.columnHeaderDataModel).SetExpression(viewRow, modelColumn, null);
                                        }
                                        this.columnHeaderDataModel.SetValue(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            else if (isValues)
                            {
                                // Values and AsString set only the value of each header cell to
                                // null. Notes, tags and expressions are kept.
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    for (viewRow = 0; viewRow < this.columnHeaderDataModel.RowCount; viewRow++)
                                    {
                                        this.columnHeaderDataModel.SetValue(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.columnHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport))
                            {
                                // Formulas on a header without IExpressionSupport match no arm
                                // here, so header formulas are left alone.
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)this.columnHeaderDataModel).SetExpression(-1, modelColumn, null);
                                    for (viewRow = 0; viewRow < this.columnHeaderDataModel.RowCount; viewRow++)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.columnHeaderDataModel).SetExpression(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                // In AsStringSkipHidden, only cells that are visible and have a
                                // nonzero size are cleared. When there is no owner spread, -1 is
                                // passed as the default size.
                                int headerRowHeight = (spread != null) ? spread.ActiveSkin.DefaultColumnHeaderRowHeight : -1;
                                // A column is skipped when it is hidden or has zero width in the
                                // view. Inside it, a header row is skipped when the header axis
                                // model hides it or GetColumnHeaderRowHeightOrDefault returns 0,
                                // with headerRowHeight as the default size.
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    if (GetColumnVisible(viewColumn) && (GetColumnWidth(viewColumn) != 0))
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        for (modelRow = 0; modelRow < this.columnHeaderDataModel.RowCount; modelRow++)
                                        {
                                            if (this.columnHeaderAxisModel.GetVisible(modelRow) && (GetColumnHeaderRowHeightOrDefault(modelRow, headerRowHeight) != 0))
                                            {
                                                this.columnHeaderDataModel.SetValue(modelRow, modelColumn, null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The footer follows the same four cases as the header, bounded by
                        // ColumnFooterDataModel2's row count.
                        if (!columnFooterDone)
                        {
                            if (copyOptions == ClipboardCopyOptions.All)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    if (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.ColumnFooterDataModel2).SetExpression(-1, modelColumn, null);
                                    }
                                    for (viewRow = 0; viewRow < this.ColumnFooterDataModel2.RowCount; viewRow++)
                                    {
                                        this.ColumnFooterDataModel2.SetNote(viewRow, modelColumn, null);
                                        this.ColumnFooterDataModel2.SetTag(viewRow, modelColumn, null);
                                        if (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)this.ColumnFooterDataModel2).SetExpression(viewRow, modelColumn, null);
                                        }
                                        this.ColumnFooterDataModel2.SetValue(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            else if (isValues)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    for (viewRow = 0; viewRow < this.ColumnFooterDataModel2.RowCount; viewRow++)
                                    {
                                        this.ColumnFooterDataModel2.SetValue(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.ColumnFooterDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport))
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)this.ColumnFooterDataModel2).SetExpression(-1, modelColumn, null);
                                    for (viewRow = 0; viewRow < this.ColumnFooterDataModel2.RowCount; viewRow++)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.ColumnFooterDataModel2).SetExpression(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                // The footer default size comes from the skin's
                                // DefaultColumnFooterRowHeight, or is -1 when there is no owner
                                // spread.
                                int footerRowHeight = (spread != null) ? spread.ActiveSkin.DefaultColumnFooterRowHeight : -1;
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    if (GetColumnVisible(viewColumn) && (GetColumnWidth(viewColumn) != 0))
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        for (modelRow = 0; modelRow < this.ColumnFooterDataModel2.RowCount; modelRow++)
                                        {
                                            if (this.columnFooterAxisModel.GetVisible(modelRow) && (GetColumnFooterRowHeightOrDefault(modelRow, footerRowHeight) != 0))
                                            {
                                                this.ColumnFooterDataModel2.SetValue(modelRow, modelColumn, null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Cell-by-cell tier for data. In this column branch the loops walk every
                        // row of the data model, and each row index goes straight to the data
                        // model and the group checks without GetModelRowFromViewRow.
                        if (!dataCleared)
                        {
                            if (copyOptions == ClipboardCopyOptions.All)
                            {
                                // For All, the column-level expression is cleared once per column.
                                // Each non-group row then has its note, tag, expression and value
                                // set to null.
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(-1, modelColumn, null);
                                    }
                                    // With group-footer support, group header and footer rows are
                                    // never cleared, because they belong to grouping rather than
                                    // user data.
                                    for (viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                                    {
                                        clearRow = true;
                                        if (footerSupport != null)
                                        {
                                            if (footerSupport.IsGroupFooter(viewRow) || footerSupport.IsGroup(viewRow))
                                            {
                                                clearRow = false;
                                            }
                                        }
                                        if (clearRow)
                                        {
                                            this.dataModel.SetNote(viewRow, modelColumn, null);
                                            this.dataModel.SetTag(viewRow, modelColumn, null);
                                            if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                            {
                                                ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(viewRow, modelColumn, null);
                                            }
                                            this.dataModel.SetValue(viewRow, modelColumn, null);
                                            // RefreshGroupIndex sits inside the column loop, so a
                                            // row is refreshed once for each cleared column.
                                            // Example: three columns over 100 rows give up to 300
                                            // calls.
                                            this.RefreshGroupIndex(viewRow);
                                        }
                                    }
                                }
                                dataCleared = true;
                            }
                            else if (isValues)
                            {
                                // Values and AsString set only the values to null, still skipping
                                // group header and footer rows.
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    for (viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                                    {
                                        clearRow = true;
                                        if (footerSupport != null)
                                        {
                                            if (footerSupport.IsGroupFooter(viewRow) || footerSupport.IsGroup(viewRow))
                                            {
                                                clearRow = false;
                                            }
                                        }
                                        if (clearRow)
                                        {
                                            this.dataModel.SetValue(viewRow, modelColumn, null);
                                            this.RefreshGroupIndex(viewRow);
                                        }
                                    }
                                }
                                dataCleared = true;
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport))
                            {
                                // Formulas clear the column-level expression and then every row's
                                // expression, with no group-row check on this path.
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(-1, modelColumn, null);
                                    for (viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(viewRow, modelColumn, null);
                                    }
                                }
                                // The Formulas path leaves grouping suspended. restoreGrouping is
                                // false, so the end of the method neither restores nor regroups.
                                restoreGrouping = false;
                                dataCleared = true;
                            }
                            else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                // Visible rows are collected once, so the check is not repeated
                                // for every column.
                                List<int> visibleRows = new List<int>();
                                for (viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                                {
                                    // A row is kept when it is visible with a nonzero height and
                                    // its model row is not a group header or footer. The list
                                    // holds model row indexes.
                                    if (GetRowVisible(viewRow) && (GetRowHeight(viewRow) != 0))
                                    {
                                        modelRow = GetModelRowFromViewRow(viewRow);
                                        if ((footerSupport == null) || (!footerSupport.IsGroupFooter(modelRow) && !footerSupport.IsGroup(modelRow)))
                                        {
                                            visibleRows.Add(modelRow);
                                            // In a whole-sheet clear on a worksheet model, each
                                            // kept row's row-level expression is cleared here,
                                            // while the list is being built.
                                            if (isWorksheetModel && (column == -1))
                                            {
                                                worksheetModel.SetExpression(modelRow, -1, (GrapeCity.CalcEngine.Expression)null, false);
                                            }
                                        }
                                    }
                                }
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    // Columns are filtered the same way as rows: by view
                                    // visibility and a nonzero width.
                                    if (GetColumnVisible(viewColumn) && (GetColumnWidth(viewColumn) != 0))
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        // A worksheet model clears values through ClearValue and
                                        // makes no RefreshGroupIndex call. Other models use
                                        // SetValue and refresh the row once for each column.
                                        if (isWorksheetModel)
                                        {
                                            if (row == -1)
                                            {
                                                worksheetModel.SetExpression(-1, modelColumn, (GrapeCity.CalcEngine.Expression)null, false);
                                            }
                                            foreach (int visibleRow in visibleRows)
                                            {
                                                worksheetModel.ClearValue(visibleRow, modelColumn);
                                            }
                                        }
                                        else
                                        {
                                            foreach (int visibleRow in visibleRows)
                                            {
                                                this.dataModel.SetValue(visibleRow, modelColumn, null);
                                                this.RefreshGroupIndex(visibleRow);
                                            }
                                        }
                                    }
                                }
                                dataCleared = true;
                            }
                        }
                        // Cell-by-cell tier for formatting. Each part still checks its flag, so
                        // only parts that no earlier tier handled are touched.
                        if (clearFormatting)
                        {
                            if (!columnHeaderStyleDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    // A call with row -1 is made for each column before the
                                    // per-row calls. The inner loop is bounded by the header data
                                    // model's row count, the same bound the header data used.
                                    this.columnHeaderStyleModel.SetDirectInfo(-1, modelColumn, null);
                                    for (viewRow = 0; viewRow < this.columnHeaderDataModel.RowCount; viewRow++)
                                    {
                                        this.columnHeaderStyleModel.SetDirectInfo(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            if (!filterBarDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    this.FilterBarInnerStyleModel.SetDirectInfo(0, modelColumn, null);
                                }
                            }
                            if (!columnFooterStyleDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    // The footer style gets the same column-level call first, then
                                    // one call per row of ColumnFooterDataModel2.
                                    this.columnFooterStyleModel.SetDirectInfo(-1, modelColumn, null);
                                    for (viewRow = 0; viewRow < this.ColumnFooterDataModel2.RowCount; viewRow++)
                                    {
                                        this.columnFooterStyleModel.SetDirectInfo(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            if (!columnAxisDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    // Axis properties are reset one by one when the axis model is
                                    // not IMovable.
                                    this.columnAxisModel.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.MergePolicy);
                                    this.columnAxisModel.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.PageBreak);
                                    this.columnAxisModel.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Resizable);
                                    this.columnAxisModel.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                    this.columnAxisModel.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.SortIndicator);
                                    this.columnAxisModel.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Tag);
                                    this.columnAxisModel.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible);
                                }
                            }
                            if (!columnHeaderSpanDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    for (viewRow = 0; viewRow < this.columnHeaderDataModel.RowCount; viewRow++)
                                    {
                                        // Header spans are removed one cell at a time, with one
                                        // Remove call per header row in each mapped column.
                                        this.columnHeaderSpanModel.Remove(viewRow, modelColumn);
                                    }
                                }
                            }
                            if (!columnFooterSpanDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    for (viewRow = 0; viewRow < this.ColumnFooterDataModel2.RowCount; viewRow++)
                                    {
                                        this.columnFooterSpanModel.Remove(viewRow, modelColumn);
                                    }
                                }
                            }
                            // For a WorksheetStyleModel the tier above has already set styleDone
                            // under the same clearFormatting test, so this loop never runs for it.
                            if (!styleDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    // The column-level style is cleared first, then the style of
                                    // every data row in the column.
                                    this.styleModel.SetDirectInfo(-1, modelColumn, null);
                                    for (viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                                    {
                                        this.styleModel.SetDirectInfo(viewRow, modelColumn, null);
                                    }
                                }
                            }
                            if (!spanDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    // Spans are removed cell by cell over every row of the data
                                    // model in each mapped column.
                                    for (viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                                    {
                                        this.spanModel.Remove(viewRow, modelColumn);
                                    }
                                }
                            }
                            // sparklinesDone starts true when there is no sparkline container, so
                            // whenever it is still false here a container exists.
                            if (!sparklinesDone)
                            {
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    for (viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                                    {
                                        this.sparklineContainer.RemoveSparkline(viewRow, modelColumn);
                                    }
                                }
                            }
                        }
                        // Drawings are refreshed only when the column axis was handled.
                        if (!dataOnly & columnAxisDone)
                        {
                            DrawingContainer.RefreshShapesInRange(startRow, startColumn, endRow, endColumn);
                        }
                    }
                    // Whole-row clear. It mirrors the column branch, with rows and columns
                    // swapped.
                    if (column == -1)
                    {
                        // Bulk tier for rows, used only when RowIndexes is empty. It mirrors the
                        // column bulk tier for the row header, data and formatting; rows have no
                        // footer or filter bar part.
                        if (this.RowIndexes.Count == 0)
                        {
                            // The rangeCleared guard stops a second call when the column branch of
                            // a whole-sheet clear has already cleared everything.
                            if (!rangeCleared & useManipulation)
                            {
                                rangeCleared = ClearRangeInternal(worksheetModel, row, column, rowCount, columnCount, options, clearsContent);
                                if (!rangeCleared)
                                {
                                    return;
                                }
                                if (isWorksheetModel)
                                {
                                    dataCleared = true;
                                }
                            }
                            if (!rowHeaderCleared)
                            {
                                FarPoint.Win.Spread.Model.ISheetDataModel headerModel = this.rowHeaderDataModel;
                                FarPoint.Win.Spread.Model.SubDefaultSheetDataModel rowHeaderSubModel = headerModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                                if (rowHeaderSubModel != null)
                                {
                                    // The row header sub model receives the raw arguments, column
                                    // -1 among them, and the same options.
                                    rowHeaderSubModel.Clear(row, column, rowCount, columnCount, options);
                                    rowHeaderCleared = true;
                                }
                            }
                            // Row header data uses the same three-way choice by copyOptions,
                            // passing row and rowCount with -1 for both column coordinates.
                            if ((copyOptions == ClipboardCopyOptions.All) && (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (!rowHeaderCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.rowHeaderDataModel).Clear(row, -1, rowCount, -1);
                                }
                                rowHeaderDone = true;
                            }
                            else if (isValues && (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                            {
                                if (!rowHeaderCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.rowHeaderDataModel).ClearData(row, -1, rowCount, -1);
                                }
                                rowHeaderDone = true;
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                            {
                                if (!rowHeaderCleared)
                                {
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.rowHeaderDataModel).ClearFormulas(row, -1, rowCount, -1);
                                }
                                rowHeaderDone = true;
                            }
                            // On models other than WorksheetDataModel, whole rows of data are
                            // cleared here with the raw row and rowCount.
                            if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                            {
                                if ((copyOptions == ClipboardCopyOptions.All) && (this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel).Clear(row, -1, rowCount, -1);
                                    dataCleared = true;
                                }
                                else if (isValues && (this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                                {
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.dataModel).ClearData(row, -1, rowCount, -1);
                                    dataCleared = true;
                                }
                                else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                                {
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.dataModel).ClearFormulas(row, -1, rowCount, -1);
                                    dataCleared = true;
                                }
                            }
                            // Row formatting covers the row header style and span models, the row
                            // axis, the main style and span models, and sparklines.
                            if (clearFormatting)
                            {
                                if (this.rowHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!rowHeaderCleared)
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.rowHeaderStyleModel).Clear(row, -1, rowCount, -1);
                                    }
                                    rowHeaderStyleDone = true;
                                }
                                if (this.rowHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!rowHeaderCleared)
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.rowHeaderSpanModel).Clear(row, -1, rowCount, -1);
                                    }
                                    rowHeaderSpanDone = true;
                                }
                                // The row axis uses IMovable.Clear with the raw row and rowCount.
                                if (this.rowAxisModel is FarPoint.Win.Spread.Model.IMovable)
                                {
                                    ((FarPoint.Win.Spread.Model.IMovable)this.rowAxisModel).Clear(row, rowCount);
                                    rowAxisDone = true;
                                }
                                // As in the column branch, a WorksheetStyleModel is marked done
                                // without a direct call.
                                if (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!(this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel).Clear(row, -1, rowCount, -1);
                                    }
                                    styleDone = true;
                                }
                                if (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    // A span model whose exact type is DefaultSheetSpanModel is
                                    // skipped here and cleared by the row passes below.
                                    if (this.spanModel.GetType() != typeof(FarPoint.Win.Spread.Model.DefaultSheetSpanModel))
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.spanModel).Clear(row, -1, rowCount, -1);
                                        spanDone = true;
                                    }
                                }
                                // Sparklines are removed for whole rows only while sparklinesDone
                                // is false, which needs the All option and a container.
                                if ((this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport) && !sparklinesDone)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.sparklineContainer).Clear(row, -1, rowCount, -1);
                                    sparklinesDone = true;
                                }
                            }
                        }
                        if (!(column == -1) & rowHeaderDone & dataCleared)
                        {
                            if (dataOnly || (rowHeaderStyleDone & rowHeaderSpanDone & rowAxisDone & styleDone & sparklinesDone & spanDone))
                            {
                                if (!dataOnly)
                                {
                                    DrawingContainer.RefreshShapesInRange(startRow, startColumn, endRow, endColumn);
                                }
                                return;
                            }
                        }
                        // Manipulation fallback for rows, used when no ClearRangeInternal call has
                        // succeeded yet in this call.
                        if (!rangeCleared & useManipulation)
                        {
                            // column is already -1 inside this branch, so row -1 means the whole
                            // sheet and one call covers it.
                            if (row == -1)
                            {
                                rangeCleared = ClearRangeInternal(worksheetModel, -1, -1, -1, -1, options, clearsContent);
                                if (!rangeCleared)
                                {
                                    return;
                                }
                                if (isWorksheetModel)
                                {
                                    dataCleared = true;
                                }
                            }
                            else
                            {
                                // Each view row is mapped and cleared with a row count of 1 and -1
                                // for the columns. Example: view rows 4 and 5 mapping to model
                                // rows 9 and 2 give calls at 9 and 2.
                                for (viewRow = row; viewRow < (row + rowCount); viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    rangeCleared = ClearRangeInternal(worksheetModel, modelRow, -1, 1, -1, options, clearsContent);
                                    if (!rangeCleared)
                                    {
                                        return;
                                    }
                                    if (isWorksheetModel)
                                    {
                                        dataCleared = true;
                                    }
                                }
                            }
                        }
                        // Per-row tier for row header data, with the same whole-axis shortcut as
                        // in the column branch.
                        if (!rowHeaderDone && (copyOptions == ClipboardCopyOptions.All) && (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                        {
                            if (row == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)this.rowHeaderDataModel).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewRow = row; viewRow < (row + rowCount); viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.rowHeaderDataModel).Clear(modelRow, -1, 1, -1);
                                }
                            }
                            rowHeaderDone = true;
                        }
                        else if (!rowHeaderDone && isValues && (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                        {
                            if (row == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IClearDataSupport)this.rowHeaderDataModel).ClearData(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewRow = row; viewRow < (row + rowCount); viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.rowHeaderDataModel).ClearData(modelRow, -1, 1, -1);
                                }
                            }
                            rowHeaderDone = true;
                        }
                        else if (!rowHeaderDone && (copyOptions == ClipboardCopyOptions.Formulas) && (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                        {
                            if (row == -1)
                            {
                                ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.rowHeaderDataModel).ClearFormulas(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewRow = row; viewRow < (row + rowCount); viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.rowHeaderDataModel).ClearFormulas(modelRow, -1, 1, -1);
                                }
                            }
                            rowHeaderDone = true;
                        }
                        // Per-row tier for data. Unlike the headers there is no whole-axis
                        // shortcut: the loop always walks startRow to endRow, so even row -1
                        // becomes one call per row.
                        if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                        {
                            if (!dataCleared && (copyOptions == ClipboardCopyOptions.All) && (this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel).Clear(modelRow, -1, 1, -1);
                                }
                                dataCleared = true;
                            }
                            else if (!dataCleared && isValues && (this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.dataModel).ClearData(modelRow, -1, 1, -1);
                                }
                                dataCleared = true;
                            }
                            else if (!dataCleared && (copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.dataModel).ClearFormulas(modelRow, -1, 1, -1);
                                }
                                dataCleared = true;
                            }
                        }
                        // Per-row tier for formatting, again walking startRow to endRow for every
                        // part.
                        if (clearFormatting)
                        {
                            if (!rowHeaderStyleDone && (this.rowHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.rowHeaderStyleModel).Clear(modelRow, -1, 1, -1);
                                }
                                rowHeaderStyleDone = true;
                            }
                            if (!rowHeaderSpanDone && (this.rowHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.rowHeaderSpanModel).Clear(modelRow, -1, 1, -1);
                                }
                                rowHeaderSpanDone = true;
                            }
                            if (!rowAxisDone && (this.rowAxisModel is FarPoint.Win.Spread.Model.IMovable))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IMovable)this.rowAxisModel).Clear(modelRow, 1);
                                }
                                rowAxisDone = true;
                            }
                            if (this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                            {
                                styleDone = true;
                            }
                            else if (!styleDone && (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel).Clear(modelRow, -1, 1, -1);
                                }
                                styleDone = true;
                            }
                            if (!spanDone && (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.spanModel).Clear(modelRow, -1, 1, -1);
                                }
                                spanDone = true;
                            }
                            if (!sparklinesDone && (this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.sparklineContainer).Clear(modelRow, -1, 1, -1);
                                }
                                sparklinesDone = true;
                            }
                        }
                        // Unlike the other early exits, this one returns without refreshing
                        // drawings.
                        if (!(column == -1) & rowHeaderDone & dataCleared)
                        {
                            if (dataOnly || (rowHeaderStyleDone & rowHeaderSpanDone & rowAxisDone & styleDone & sparklinesDone & spanDone))
                            {
                                return;
                            }
                        }
                        if (!rowHeaderDone)
                        {
                            // For All, one SetExpression call with column -1 is made per mapped
                            // row. Then every column of the row header model has its note, tag,
                            // expression and value set to null.
                            if (copyOptions == ClipboardCopyOptions.All)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    if (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.rowHeaderDataModel).SetExpression(modelRow, -1, null);
                                    }
                                    // The inner loop runs over the row header model's own
                                    // ColumnCount, not the sheet's.
                                    for (viewColumn = 0; viewColumn < this.rowHeaderDataModel.ColumnCount; viewColumn++)
                                    {
                                        this.rowHeaderDataModel.SetNote(modelRow, viewColumn, null);
                                        this.rowHeaderDataModel.SetTag(modelRow, viewColumn, null);
                                        if (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)this.rowHeaderDataModel).SetExpression(modelRow, viewColumn, null);
                                        }
                                        this.rowHeaderDataModel.SetValue(modelRow, viewColumn, null);
                                    }
                                }
                            }
                            else if (isValues)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = 0; viewColumn < this.rowHeaderDataModel.ColumnCount; viewColumn++)
                                    {
                                        this.rowHeaderDataModel.SetValue(modelRow, viewColumn, null);
                                    }
                                }
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.rowHeaderDataModel is FarPoint.Win.Spread.Model.IExpressionSupport))
                            {
                                // Formulas need IExpressionSupport on the row header. Without it
                                // no arm matches, and the row header formulas stay.
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)this.rowHeaderDataModel).SetExpression(modelRow, -1, null);
                                    for (viewColumn = 0; viewColumn < this.rowHeaderDataModel.ColumnCount; viewColumn++)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.rowHeaderDataModel).SetExpression(modelRow, viewColumn, null);
                                    }
                                }
                            }
                            else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                // The row header's default column width comes from the skin's
                                // DefaultRowHeaderColumnWidth, or is -1 when there is no owner
                                // spread.
                                int rowHeaderColumnWidth = (spread != null) ? spread.ActiveSkin.DefaultRowHeaderColumnWidth : -1;
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    // Rows are filtered by view visibility and height. Row-header
                                    // columns are filtered by the row header axis model and
                                    // GetRowHeaderColumnWidthOrDefault.
                                    if (GetRowVisible(viewRow) && (GetRowHeight(viewRow) != 0))
                                    {
                                        modelRow = GetModelRowFromViewRow(viewRow);
                                        for (modelColumn = 0; modelColumn < this.rowHeaderDataModel.ColumnCount; modelColumn++)
                                        {
                                            if (this.rowHeaderAxisModel.GetVisible(modelColumn) && (GetRowHeaderColumnWidthOrDefault(modelColumn, rowHeaderColumnWidth) != 0))
                                            {
                                                this.rowHeaderDataModel.SetValue(modelRow, modelColumn, null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Cell-by-cell tier for data in the row branch. Here each view row is
                        // mapped first, and the group checks use the model row.
                        if (!dataCleared)
                        {
                            if (copyOptions == ClipboardCopyOptions.All)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    clearRow = true;
                                    if (footerSupport != null)
                                    {
                                        if (footerSupport.IsGroupFooter(modelRow) || footerSupport.IsGroup(modelRow))
                                        {
                                            clearRow = false;
                                        }
                                    }
                                    if (clearRow)
                                    {
                                        // The row-level expression is cleared with column -1
                                        // before the per-cell loop, which runs over every column
                                        // of the data model.
                                        if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(modelRow, -1, null);
                                        }
                                        for (viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                                        {
                                            this.dataModel.SetNote(modelRow, viewColumn, null);
                                            this.dataModel.SetTag(modelRow, viewColumn, null);
                                            if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                            {
                                                ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(modelRow, viewColumn, null);
                                            }
                                            this.dataModel.SetValue(modelRow, viewColumn, null);
                                        }
                                        // RefreshGroupIndex runs once per cleared row. dataCleared
                                        // is set only when at least one row passes the group
                                        // check, so a range made only of group rows leaves it
                                        // false.
                                        this.RefreshGroupIndex(modelRow);
                                        dataCleared = true;
                                    }
                                }
                            }
                            else if (isValues)
                            {
                                // Only values are set to null here, again skipping group rows and
                                // setting dataCleared for each cleared row.
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    clearRow = true;
                                    if (footerSupport != null)
                                    {
                                        if (footerSupport.IsGroupFooter(modelRow) || footerSupport.IsGroup(modelRow))
                                        {
                                            clearRow = false;
                                        }
                                    }
                                    if (clearRow)
                                    {
                                        for (viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                                        {
                                            this.dataModel.SetValue(modelRow, viewColumn, null);
                                        }
                                        this.RefreshGroupIndex(modelRow);
                                        dataCleared = true;
                                    }
                                }
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport))
                            {
                                // Formulas skip the group-row check and clear the row-level
                                // expression before each cell's expression.
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(modelRow, -1, null);
                                    for (viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(modelRow, viewColumn, null);
                                    }
                                }
                                restoreGrouping = false;
                                dataCleared = true;
                            }
                            else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                // Visible columns are collected once as model column indexes,
                                // filtered by view visibility and a nonzero width.
                                List<int> visibleColumns = new List<int>();
                                for (viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                                {
                                    if (GetColumnVisible(viewColumn) && (GetColumnWidth(viewColumn) != 0))
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        visibleColumns.Add(modelColumn);
                                        // Within the row branch, row is -1 only for a whole-sheet
                                        // clear. On a worksheet model, each visible column's
                                        // column-level expression is then cleared while the list
                                        // is built.
                                        if (isWorksheetModel && (row == -1))
                                        {
                                            worksheetModel.SetExpression(-1, modelColumn, (GrapeCity.CalcEngine.Expression)null, false);
                                        }
                                    }
                                }
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    if (GetRowVisible(viewRow) && (GetRowHeight(viewRow) != 0))
                                    {
                                        modelRow = GetModelRowFromViewRow(viewRow);
                                        clearRow = true;
                                        if (footerSupport != null)
                                        {
                                            if (footerSupport.IsGroupFooter(modelRow) || footerSupport.IsGroup(modelRow))
                                            {
                                                clearRow = false;
                                            }
                                        }
                                        if (clearRow)
                                        {
                                            if (isWorksheetModel)
                                            {
                                                // column is -1 throughout this branch, so on a
                                                // worksheet model each kept row's row-level
                                                // expression is cleared before its values.
                                                if (column == -1)
                                                {
                                                    worksheetModel.SetExpression(modelRow, -1, (GrapeCity.CalcEngine.Expression)null, false);
                                                }
                                                foreach (int visibleColumn in visibleColumns)
                                                {
                                                    worksheetModel.ClearValue(modelRow, visibleColumn);
                                                }
                                            }
                                            else
                                            {
                                                foreach (int visibleColumn in visibleColumns)
                                                {
                                                    this.dataModel.SetValue(modelRow, visibleColumn, null);
                                                }
                                            }
                                            // RefreshGroupIndex runs once per kept row, after all
                                            // its visible columns are cleared, for worksheet and
                                            // other models alike.
                                            this.RefreshGroupIndex(modelRow);
                                        }
                                    }
                                }
                                dataCleared = true;
                            }
                        }
                        // Cell-by-cell formatting for rows: row header styles, row axis
                        // properties, row header spans, then the main styles, spans and
                        // sparklines.
                        if (clearFormatting)
                        {
                            if (!rowHeaderStyleDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    // A call with column -1 is made per row, before one call for
                                    // each row header column.
                                    this.rowHeaderStyleModel.SetDirectInfo(modelRow, -1, null);
                                    for (viewColumn = 0; viewColumn < this.rowHeaderDataModel.ColumnCount; viewColumn++)
                                    {
                                        this.rowHeaderStyleModel.SetDirectInfo(modelRow, viewColumn, null);
                                    }
                                }
                            }
                            if (!rowAxisDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    // Seven axis properties are reset for each model row, the row
                                    // counterpart of the column loop above.
                                    this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.MergePolicy);
                                    this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.PageBreak);
                                    this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Resizable);
                                    this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                    this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.SortIndicator);
                                    this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Tag);
                                    this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible);
                                }
                            }
                            if (!rowHeaderSpanDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = 0; viewColumn < this.rowHeaderDataModel.ColumnCount; viewColumn++)
                                    {
                                        this.rowHeaderSpanModel.Remove(modelRow, viewColumn);
                                    }
                                }
                            }
                            if (!styleDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    // The row-level style is cleared first, then the style of
                                    // every data column in that row.
                                    this.styleModel.SetDirectInfo(modelRow, -1, null);
                                    for (viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                                    {
                                        this.styleModel.SetDirectInfo(modelRow, viewColumn, null);
                                    }
                                }
                            }
                            if (!spanDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    // Spans are removed cell by cell over every column of the data
                                    // model in each mapped row.
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                                    {
                                        this.spanModel.Remove(modelRow, viewColumn);
                                    }
                                }
                            }
                            if (!sparklinesDone && this.sparklineContainer != null)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                                    {
                                        this.sparklineContainer.RemoveSparkline(modelRow, viewColumn);
                                    }
                                }
                            }
                        }
                    }
                    // Whole-sheet extras: sheet-wide style and the alternating-row styles are
                    // reset to two empty entries, then the corner data, style and spans are
                    // cleared.
                    if (row == -1 && column == -1)
                    {
                        if (clearFormatting)
                        {
                            this.styleModel.SetDirectInfo(-1, -1, null);
                            this.styleModel.AltRowCount = 2;
                            this.styleModel.SetDirectAltRowInfo(0, null);
                            this.styleModel.SetDirectAltRowInfo(1, null);
                        }
                        // Corner data is cleared only for a whole-sheet request. Each option
                        // prefers a range interface and otherwise walks every corner cell.
                        if (copyOptions == ClipboardCopyOptions.All)
                        {
                            if (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)this.SheetCornerDataModel2).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                // Without IRangeSupport, each corner cell has its note, tag,
                                // expression and value cleared, in that order.
                                for (viewRow = 0; viewRow < this.SheetCornerDataModel2.RowCount; viewRow++)
                                {
                                    for (viewColumn = 0; viewColumn < this.SheetCornerDataModel2.ColumnCount; viewColumn++)
                                    {
                                        this.SheetCornerDataModel2.SetNote(viewRow, viewColumn, null);
                                        this.SheetCornerDataModel2.SetTag(viewRow, viewColumn, null);
                                        if (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            ((FarPoint.Win.Spread.Model.IExpressionSupport)this.SheetCornerDataModel2).SetExpression(viewRow, viewColumn, null);
                                        }
                                        this.SheetCornerDataModel2.SetValue(viewRow, viewColumn, null);
                                    }
                                }
                            }
                        }
                        else if (isValues)
                        {
                            if (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IClearDataSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IClearDataSupport)this.SheetCornerDataModel2).ClearData(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewRow = 0; viewRow < this.SheetCornerDataModel2.RowCount; viewRow++)
                                {
                                    for (viewColumn = 0; viewColumn < this.SheetCornerDataModel2.ColumnCount; viewColumn++)
                                    {
                                        this.SheetCornerDataModel2.SetValue(viewRow, viewColumn, null);
                                    }
                                }
                            }
                        }
                        else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IExpressionSupport))
                        {
                            // Formulas need IExpressionSupport on the corner model to enter this
                            // arm. Inside it, IClearFormulasSupport is preferred and per-cell
                            // SetExpression is the fallback.
                            if (this.SheetCornerDataModel2 is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.SheetCornerDataModel2).ClearFormulas(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewRow = 0; viewRow < this.SheetCornerDataModel2.RowCount; viewRow++)
                                {
                                    for (viewColumn = 0; viewColumn < this.SheetCornerDataModel2.ColumnCount; viewColumn++)
                                    {
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.SheetCornerDataModel2).SetExpression(viewRow, viewColumn, null);
                                    }
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            // The corner uses its own row and column axis models and reads
                            // visibility and GetSize directly, with no skin default.
                            for (modelRow = 0; modelRow < this.SheetCornerDataModel2.RowCount; modelRow++)
                            {
                                if (this.SheetCornerRowAxisModel.GetVisible(modelRow) && (this.SheetCornerRowAxisModel.GetSize(modelRow) != 0))
                                {
                                    for (modelColumn = 0; modelColumn < this.SheetCornerDataModel2.ColumnCount; modelColumn++)
                                    {
                                        if (this.SheetCornerColumnAxisModel.GetVisible(modelColumn) && (this.SheetCornerColumnAxisModel.GetSize(modelColumn) != 0))
                                        {
                                            this.SheetCornerDataModel2.SetValue(modelRow, modelColumn, null);
                                        }
                                    }
                                }
                            }
                        }
                        if (clearFormatting)
                        {
                            // styleModel2 is cleared in one call when it supports ranges.
                            // Otherwise it gets the same sheet-wide and alternating-row reset as
                            // styleModel, then its column-level, row-level and cell entries over
                            // the corner model's column and row counts.
                            if (this.styleModel2 is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel2).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                this.styleModel2.SetDirectInfo(-1, -1, null);
                                this.styleModel2.AltRowCount = 2;
                                this.styleModel2.SetDirectAltRowInfo(0, null);
                                this.styleModel2.SetDirectAltRowInfo(1, null);
                                for (viewColumn = 0; viewColumn < this.SheetCornerDataModel2.ColumnCount; viewColumn++)
                                {
                                    this.styleModel2.SetDirectInfo(-1, viewColumn, null);
                                }
                                for (viewRow = 0; viewRow < this.SheetCornerDataModel2.RowCount; viewRow++)
                                {
                                    this.styleModel2.SetDirectInfo(viewRow, -1, null);
                                    for (viewColumn = 0; viewColumn < this.SheetCornerDataModel2.ColumnCount; viewColumn++)
                                    {
                                        this.styleModel2.SetDirectInfo(viewRow, viewColumn, null);
                                    }
                                }
                            }
                            // Corner spans are cleared in one call when supported, otherwise
                            // removed cell by cell over the corner model's rows and columns.
                            if (this.SheetCornerSpanModel2 is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IRangeSupport)this.SheetCornerSpanModel2).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (viewRow = 0; viewRow < this.SheetCornerDataModel2.RowCount; viewRow++)
                                {
                                    for (viewColumn = 0; viewColumn < this.SheetCornerDataModel2.ColumnCount; viewColumn++)
                                    {
                                        this.SheetCornerSpanModel2.Remove(viewRow, viewColumn);
                                    }
                                }
                            }
                        }
                        if (!dataOnly)
                        {
                            // When both counts are -1, startRow and startColumn are 0 and the ends
                            // are the model extents, so the refresh covers every cell.
                            DrawingContainer.RefreshShapesInRange(startRow, startColumn, endRow, endColumn);
                        }
                    }
                    // Cell-block clear, where both the row and the column are given.
                    if (row != -1 && column != -1)
                    {
                        // Bulk tier for a cell block, used only when both RowIndexes and
                        // ColumnIndexes are empty.
                        if (this.RowIndexes.Count == 0 && this.ColumnIndexes.Count == 0)
                        {
                            if (useManipulation)
                            {
                                // The raw block goes to ClearRangeInternal in one call, and a
                                // false result ends the method here.
                                rangeCleared = ClearRangeInternal(worksheetModel, row, column, rowCount, columnCount, options, clearsContent);
                                if (!rangeCleared)
                                {
                                    return;
                                }
                                if (isWorksheetModel)
                                {
                                    dataCleared = true;
                                }
                            }
                            // In the All and Values arms the WorksheetDataModel test sits inside
                            // the arm, after the interface test. In the Formulas arm it is part of
                            // the condition.
                            if ((copyOptions == ClipboardCopyOptions.All) && (this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel).Clear(row, column, rowCount, columnCount);
                                    dataCleared = true;
                                }
                            }
                            else if (isValues && (this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport))
                            {
                                if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                                {
                                    ((FarPoint.Win.Spread.Model.IClearDataSupport)this.dataModel).ClearData(row, column, rowCount, columnCount);
                                    dataCleared = true;
                                }
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport) && !(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                            {
                                ((FarPoint.Win.Spread.Model.IClearFormulasSupport)this.dataModel).ClearFormulas(row, column, rowCount, columnCount);
                                dataCleared = true;
                            }
                            if (clearFormatting)
                            {
                                // Block formatting covers only the main style, span and sparkline
                                // models. Header, footer and axis models are not touched by a
                                // cell-block clear.
                                if (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    if (!(this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                    {
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel).Clear(row, column, rowCount, columnCount);
                                    }
                                    styleDone = true;
                                }
                                if (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.spanModel).Clear(row, column, rowCount, columnCount);
                                    spanDone = true;
                                }
                                if ((this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport) && !sparklinesDone)
                                {
                                    ((FarPoint.Win.Spread.Model.IRangeSupport)this.sparklineContainer).Clear(row, column, rowCount, columnCount);
                                    sparklinesDone = true;
                                }
                            }
                        }
                        if (dataCleared)
                        {
                            if (dataOnly || (styleDone & sparklinesDone & spanDone))
                            {
                                // Returning here skips the restore at the end of the method, so
                                // the grouping restore is repeated before the return.
                                if (restoreGrouping && (groupSupport != null))
                                {
                                    groupSupport.SuspendGrouping = suspendGrouping;
                                    if (!suspendGrouping)
                                    {
                                        RegroupAffectedRows(groupSupport, startColumn, endColumn, row, startRow, endRow);
                                    }
                                }
                                return;
                            }
                        }
                        // Manipulation fallback for a block, one call per cell after both indexes
                        // are mapped. Example: a 2 by 3 block gives six ClearRangeInternal calls,
                        // each with counts of 1.
                        if (!rangeCleared & useManipulation)
                        {
                            for (viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                modelRow = GetModelRowFromViewRow(viewRow);
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    rangeCleared = ClearRangeInternal(worksheetModel, modelRow, modelColumn, 1, 1, options, clearsContent);
                                    if (!rangeCleared)
                                    {
                                        return;
                                    }
                                    if (isWorksheetModel)
                                    {
                                        dataCleared = true;
                                    }
                                }
                            }
                        }
                        // Per-cell tier for block data on models other than WorksheetDataModel.
                        // Each cell is addressed by its mapped model row and column.
                        if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                        {
                            if (!dataCleared && (copyOptions == ClipboardCopyOptions.All) && (this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.dataModel).Clear(modelRow, modelColumn, 1, 1);
                                    }
                                }
                            }
                            else if ((!dataCleared && copyOptions == ClipboardCopyOptions.Values) || copyOptions == ClipboardCopyOptions.AsString)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        this.dataModel.SetValue(modelRow, modelColumn, null);
                                    }
                                }
                                dataCleared = true;
                            }
                            else if (!dataCleared && (copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(modelRow, modelColumn, null);
                                    }
                                }
                                dataCleared = true;
                            }
                        }
                        // A WorksheetStyleModel is marked done without a call. Other style models
                        // that support ranges are cleared cell by cell.
                        if (clearFormatting)
                        {
                            if (this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                            {
                                styleDone = true;
                            }
                            else if (!styleDone && (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.styleModel).Clear(modelRow, modelColumn, 1, 1);
                                    }
                                }
                                styleDone = true;
                            }
                            if (!spanDone && (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.spanModel).Clear(modelRow, modelColumn, 1, 1);
                                    }
                                }
                                spanDone = true;
                            }
                            if (!sparklinesDone && (this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport))
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IRangeSupport)this.sparklineContainer).Clear(modelRow, modelColumn, 1, 1);
                                    }
                                }
                                sparklinesDone = true;
                            }
                        }
                        // Example: Formatting on a WorksheetDataModel with a WorksheetStyleModel
                        // and a span model that supports ranges. ClearRangeInternal sets
                        // dataCleared, the check above marks styleDone, spanDone comes from a span
                        // Clear, and sparklinesDone started true, so the method returns here.
                        if (dataCleared)
                        {
                            if (dataOnly || (styleDone & sparklinesDone & spanDone))
                            {
                                if (restoreGrouping && (groupSupport != null))
                                {
                                    groupSupport.SuspendGrouping = suspendGrouping;
                                    if (!suspendGrouping)
                                    {
                                        RegroupAffectedRows(groupSupport, startColumn, endColumn, row, startRow, endRow);
                                    }
                                }
                                return;
                            }
                        }
                        // Cell-by-cell tier for block data using direct setters. Rows are mapped
                        // first, and group header or footer rows are skipped.
                        if (!dataCleared)
                        {
                            if (copyOptions == ClipboardCopyOptions.All)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    clearRow = true;
                                    if (footerSupport != null)
                                    {
                                        if (footerSupport.IsGroupFooter(modelRow) || footerSupport.IsGroup(modelRow))
                                        {
                                            clearRow = false;
                                        }
                                    }
                                    if (clearRow)
                                    {
                                        for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            this.dataModel.SetNote(modelRow, modelColumn, null);
                                            this.dataModel.SetTag(modelRow, modelColumn, null);
                                            if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                            {
                                                ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(modelRow, modelColumn, null);
                                            }
                                            this.dataModel.SetValue(modelRow, modelColumn, null);
                                        }
                                        // RefreshGroupIndex runs once per cleared row, after all
                                        // of its columns in the block.
                                        this.RefreshGroupIndex(modelRow);
                                    }
                                }
                            }
                            else if (isValues)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    clearRow = true;
                                    if (footerSupport != null)
                                    {
                                        if (footerSupport.IsGroupFooter(modelRow) || footerSupport.IsGroup(modelRow))
                                        {
                                            clearRow = false;
                                        }
                                    }
                                    if (clearRow)
                                    {
                                        for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            this.dataModel.SetValue(modelRow, modelColumn, null);
                                        }
                                        this.RefreshGroupIndex(modelRow);
                                    }
                                }
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Formulas) && (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport))
                            {
                                // Formulas skip the group-row check and leave dataCleared
                                // unchanged. restoreGrouping is turned off, as in the other
                                // Formulas paths.
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        ((FarPoint.Win.Spread.Model.IExpressionSupport)this.dataModel).SetExpression(modelRow, modelColumn, null);
                                    }
                                }
                                restoreGrouping = false;
                            }
                            else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                            {
                                // Visible block columns are collected once as model indexes. Rows
                                // are then filtered the same way and checked against group rows.
                                List<int> visibleColumns = new List<int>();
                                for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    if (GetColumnVisible(viewColumn) && (GetColumnWidth(viewColumn) != 0))
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        visibleColumns.Add(modelColumn);
                                        if (isWorksheetModel && (row == -1))
                                        {
                                            worksheetModel.SetExpression(-1, modelColumn, (GrapeCity.CalcEngine.Expression)null, false);
                                        }
                                    }
                                }
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    if (GetRowVisible(viewRow) && (GetRowHeight(viewRow) != 0))
                                    {
                                        modelRow = GetModelRowFromViewRow(viewRow);
                                        clearRow = true;
                                        if (footerSupport != null)
                                        {
                                            if (footerSupport.IsGroupFooter(modelRow) || footerSupport.IsGroup(modelRow))
                                            {
                                                clearRow = false;
                                            }
                                        }
                                        if (clearRow)
                                        {
                                            if (isWorksheetModel)
                                            {
                                                if (column == -1)
                                                {
                                                    worksheetModel.SetExpression(modelRow, -1, (GrapeCity.CalcEngine.Expression)null, false);
                                                }
                                                foreach (int visibleColumn in visibleColumns)
                                                {
                                                    worksheetModel.ClearValue(modelRow, visibleColumn);
                                                }
                                            }
                                            else
                                            {
                                                foreach (int visibleColumn in visibleColumns)
                                                {
                                                    this.dataModel.SetValue(modelRow, visibleColumn, null);
                                                }
                                            }
                                            // RefreshGroupIndex runs once per kept row, after all
                                            // of its visible columns.
                                            this.RefreshGroupIndex(modelRow);
                                        }
                                    }
                                }
                            }
                        }
                        // Block formatting fallback: SetDirectInfo, span Remove and
                        // RemoveSparkline on each mapped cell, for the parts no earlier tier
                        // marked done.
                        if (clearFormatting)
                        {
                            if (!styleDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        this.styleModel.SetDirectInfo(modelRow, modelColumn, null);
                                    }
                                }
                            }
                            if (!spanDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        this.spanModel.Remove(modelRow, modelColumn);
                                    }
                                }
                            }
                            // sparklinesDone can only be false here when a sparkline container
                            // exists, since it starts true without one.
                            if (!sparklinesDone)
                            {
                                for (viewRow = startRow; viewRow < endRow; viewRow++)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    for (viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        this.sparklineContainer.RemoveSparkline(modelRow, modelColumn);
                                    }
                                }
                            }
                        }
                    }
                    // Grouping is restored to its saved state. Affected rows are regrouped only if
                    // grouping was not already suspended before the call.
                    if (restoreGrouping && (groupSupport != null))
                    {
                        // Reached after a whole-sheet clear and after a column, row or block
                        // branch that did not return early. A failed ClearRangeInternal returns
                        // before this point.
                        groupSupport.SuspendGrouping = suspendGrouping;
                        if (!suspendGrouping)
                        {
                            // Rows are regrouped only when grouping was running before the call;
                            // if it was already suspended, it is left suspended.
                            RegroupAffectedRows(groupSupport, startColumn, endColumn, row, startRow, endRow);
                        }
                    }
                }
                finally
                {
                    workbookSet.TerminateBatching();
                }
            }
        }
    }
}
