/*
 * Clears values, formulas, notes, tags, formatting, spans, sparklines and axis settings from a
 * range of the sheet, where a row or column of -1 stands for whole columns or whole rows. The work
 * runs inside one batch on the workbook set, with row grouping suspended, after the copy option
 * has been mapped to worksheet manipulation flags. Each affected model is cleared in up to three
 * tiers: ranged calls on view coordinates when the layout property is 0, then ranged calls per
 * mapped model row or column, then cell-by-cell setters. Local flags shared by every branch record
 * which models are done, so later tiers skip them, and early returns fire once every model the
 * option touches is done. The whole-column branch runs before the whole-row branch, and the
 * whole-sheet step runs after both, so a full-sheet clear passes through all three before grouping
 * is restored and the sorted range regrouped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Removes data and/or formatting in the specified range.
        /// </summary>
        /// <param name="row">The row where the range of the data to be removed starts.</param>
        /// <param name="column">The column where the range of the data to be removed starts.</param>
        /// <param name="rowCount">The number of rows in the range.</param>
        /// <param name="columnCount">The number of columns in the range.</param>
        /// <param name="considerFilter">Indicates whether the range is in the filtered area or not.</param>
        /// <param name="copyOptions">The kind of data in the specified range.</param>
        /// <param name="isDeleting">True if the cells are from a deletion; otherwise, false.</param>
        internal void ClearCells(int row, int column, int rowCount, int columnCount, bool considerFilter, ClipboardCopyOptions copyOptions, bool updateChildRelationship, bool isDeleting = false)
        {
            // Each flag below records that one model has already been cleared for this call, so
            // later fallback passes skip it. Nothing resets a flag once it is set.
            bool dataCleared = false;
            // Holds the result of the most recent ClearRangeInternal call. Every call site returns
            // at once when the call yields false, so whenever execution continues after a call
            // this is true. Later tiers test it to avoid a second worksheet clear, and for a
            // whole-sheet clear the row branch sees the value the column branch left.
            bool worksheetCleared = false;
            // Set only in the whole-row fast path, when the row header model is a
            // SubDefaultSheetDataModel that cleared itself; it then suppresses the separate row
            // header data, style and span range calls there, while their flags are still set.
            bool rowHeaderSubCleared = false;
            // Set when the column header model cleared itself as a SubDefaultSheetDataModel. In
            // the column fast path it suppresses the separate header data, style and span Clear
            // calls, but the matching flags are still set so no later tier touches them.
            bool columnHeaderSubCleared = false;
            // Plays the same part as the header flag above, for the column footer data, style and
            // span models.
            bool columnFooterSubCleared = false;
            // Together with columnFooterCleared and dataCleared, this is one of the three content
            // flags that every column early exit needs, whatever considerFilter is.
            bool columnHeaderCleared = false;
            // Set once the row header content has been cleared by a ranged call; while it stays
            // false, the row header falls through to the cell-by-cell pass.
            bool rowHeaderCleared = false;
            // This flag and the span, footer style, axis, style and sparkline flags are needed by
            // the column early exit only when considerFilter is false.
            bool columnHeaderStyleCleared = false;
            // Set after the ranged FilterBar.m_d call. No early exit reads it; while it stays
            // false, the formatting fallback clears row 0 of FilterBarInnerStyleModel for each
            // mapped column instead.
            bool filterBarCleared = false;
            // Set when the column header span model accepted a ranged Clear; otherwise the
            // fallback removes spans at every header row of each mapped column.
            bool columnHeaderSpanCleared = false;
            // Set only by an IMovable Clear on rowAxisModel2. Besides the early exit, it gates the
            // drawing update at the end of the column branch, so when rowAxisModel2 lacks IMovable
            // the axis is reset property by property and that update is skipped.
            bool columnAxisCleared = false;
            // Set once the column footer content has been cleared by a ranged call.
            bool columnFooterCleared = false;
            // Footer style flag; while false, the fallback clears the footer style at the column
            // level and then at every footer row.
            bool columnFooterStyleCleared = false;
            // Footer span flag; while false, the fallback removes footer spans one footer cell at
            // a time.
            bool columnFooterSpanCleared = false;
            // Row header style flag; while false, the fallback clears the row-level header style
            // and then each row header column.
            bool rowHeaderStyleCleared = false;
            // No early exit reads this flag; it only guards the row header span passes of the row
            // branch.
            bool rowHeaderSpanCleared = false;
            // Set after rowAxisModel accepts an IMovable Clear; while false, seven axis properties
            // are reset one at a time for each mapped model row.
            bool rowAxisCleared = false;
            // Shared by the column, row and block branches; the fallback style pass of a later
            // branch is skipped when an earlier one set it.
            bool styleCleared = false;
            // Shared in the same way as styleCleared; the cell-by-cell span removal of each branch
            // runs only while it is false.
            bool spanCleared = false;

            // Read only in the AsStringSkipHidden header and footer passes, where its ActiveSkin
            // supplies the default column header row height, column footer row height or row
            // header column width.
            RalraNo spread = this.GetFirstOwner();
            // Sparklines count as already handled when there is no sparkline container, or when
            // the options are anything other than All. The sparkline passes below therefore run
            // only for a full clear.
            bool sparklinesCleared = this.sparklineContainer == null || copyOptions != ClipboardCopyOptions.All;
            // A row or column of -1 means the whole axis. Any other value outside the model's
            // bounds makes the call return before batching starts and before grouping is
            // suspended, so it changes nothing.
            if (row < -1 || row >= this.dataModel.RowCount || column < -1 || column >= this.dataModel.ColumnCount)
            {
                // For example, over 10 rows, a row of 10 or -2 returns here, while a row of 9 with
                // any count goes on and is trimmed below. The counts are not checked at this
                // point.
                return;
            }

            // The workbook set is kept in a local, so the finally block closes the batch on the
            // same object it was opened on.
            GrapeCity.Spreadsheet.IWorkbookSet IWorkbookSet = this.worksheet.p_g;
            // The whole clear runs as one batch on the workbook set. The finally block closes that
            // batch on every exit, including the many early returns below.
            IWorkbookSet.InitializeBatching();
            // The try begins after InitializeBatching, so TerminateBatching in the finally block
            // pairs only with a batch that was opened.
            try
            {
                // Trims the row count so the range stops at the last model row. For example, with
                // 10 rows, row 8 and rowCount 5 becomes rowCount 2. A row of -1 is left alone
                // because it already means every row.
                if (row != -1 && this.dataModel.RowCount < row + rowCount)
                {
                    rowCount = this.dataModel.RowCount - row;
                }
                // Trims the column count the same way. With 6 columns, column 4 and columnCount 5
                // becomes columnCount 2.
                if (column != -1 && this.dataModel.ColumnCount < column + columnCount)
                {
                    columnCount = this.dataModel.ColumnCount - column;
                }
                // The start and end values are half-open view bounds: start is inclusive and end
                // is exclusive. A -1 start maps to 0, and a -1 count maps to the full axis length.
                // For example, row -1 and rowCount -1 over 10 rows give startRow 0 and endRow 10.
                int startColumn = ((column == -1) ? 0 : column);
                // A concrete row with rowCount -1 is never trimmed above, because row - 1 is
                // always below RowCount, so the count reaches this point still -1.
                int startRow = ((row == -1) ? 0 : row);
                // Column bounds follow the same rule: column 2 with columnCount -1 over 6 columns
                // gives startColumn 2 and endColumn 6, and column 4 with a trimmed columnCount of
                // 2 also ends at 6.
                int endColumn = ((columnCount == -1) ? this.dataModel.ColumnCount : (startColumn + columnCount));
                // A -1 count then reaches the last row: row 3 and rowCount -1 over 10 rows give
                // startRow 3 and endRow 10.
                int endRow = ((rowCount == -1) ? this.dataModel.RowCount : (startRow + rowCount));
                // When a whole row or column is cleared and filtering is ignored, the drawing
                // container is asked to handle drawings in that band first. This happens before
                // any model is touched.
                if (!considerFilter && (row == -1 || column == -1))
                {
                    // The raw row and column are passed, before -1 is turned into a start bound,
                    // together with rowCount and the sheet's ColumnCount.
                    this.DrawingContainer.m_ag(row, column, -1, -1, rowCount, this.ColumnCount);
                }

                // restoreGrouping is set to false on the formula-only paths, which leaves grouping
                // suspended at the end of the call.
                bool restoreGrouping = true;
                // Reused by every fallback loop that skips group rows; each row iteration resets
                // it to true before the group test.
                bool clearRow = true;
                // Stays false when the data model lacks IGroupSupport2, but then no restore block
                // runs, because each one also needs rowGroupSupport2.
                bool oldSuspendGrouping = false;
                // Null when the data model lacks IGroupFooterSupport; every group-row test then
                // lets the row be cleared.
                FarPoint.Win.Spread.Model.IGroupFooterSupport rowGroupFooterSupport = this.dataModel as FarPoint.Win.Spread.Model.IGroupFooterSupport;
                // The same data model seen through IGroupSupport2; it carries the SuspendGrouping
                // switch and is handed to RegroupSortedRange at each exit that restores grouping.
                FarPoint.Win.Spread.Model.IGroupSupport2 rowGroupSupport2 = this.dataModel as FarPoint.Win.Spread.Model.IGroupSupport2;
                // Grouping is suspended while cells are cleared, so the group model does not
                // rebuild after every single cell. The previous state is saved so it can be put
                // back afterwards.
                if (rowGroupSupport2 != null)
                {
                    oldSuspendGrouping = rowGroupSupport2.SuspendGrouping;
                    // Every exit that restores grouping writes oldSuspendGrouping back, so a call
                    // made while grouping was already suspended leaves it suspended and does no
                    // regroup. The returns after a refused worksheet clear skip the restore
                    // entirely.
                    rowGroupSupport2.SuspendGrouping = true;
                }
                // This maps the copy option onto worksheet manipulation flags. hasManipulation
                // stays false for any option not listed here, such as AsStringSkipHidden. In that
                // case ClearRangeInternal is never called and only the per-model passes run.
                bool hasManipulation = false;
                // All here is only a starting value; the option chain below either overwrites it
                // or leaves hasManipulation false, and ClearRangeInternal runs only when
                // hasManipulation is true.
                GrapeCity.Spreadsheet.ManipulationOptions manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.All;
                // When the filter is respected, a full clear uses NoExtendRange.
                if (considerFilter && copyOptions == ClipboardCopyOptions.All)
                {
                    // The considerFilter test comes first, so a full clear that respects the
                    // filter gets NoExtendRange even on a group data model.
                    manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.NoExtendRange;
                    hasManipulation = true;
                }
                else if (copyOptions == ClipboardCopyOptions.All)
                {
                    manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.All;
                    // A group data model gets the same flag as a formatting-only clear instead of
                    // All.
                    if (this.dataModel is FarPoint.Win.Spread.Model.GroupDataModel)
                    {
                        manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.RemoveDataSparklineFromRange;
                    }
                    hasManipulation = true;
                }
                else if (copyOptions == ClipboardCopyOptions.Formatting)
                {
                    manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.RemoveDataSparklineFromRange;
                    hasManipulation = true;
                }
                else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                {
                    // AsString gets the same flags as Values, and the later branches test the two
                    // options together.
                    manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.RemoveDataFromRange | GrapeCity.Spreadsheet.ManipulationOptions.RemoveFormula;
                    hasManipulation = true;
                }
                else if (copyOptions == ClipboardCopyOptions.Formulas)
                {
                    manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.RemoveFormula;
                    hasManipulation = true;
                }
                // A clear that comes from a deletion adds the Delete flag on top of whatever was
                // chosen above.
                if (isDeleting)
                {
                    // For example, Formulas with isDeleting becomes RemoveFormula | Delete.
                    // hasManipulation is not changed here, so a deleting AsStringSkipHidden call
                    // still makes no worksheet call.
                    manipulationOptions |= GrapeCity.Spreadsheet.ManipulationOptions.Delete;
                }
                // True when the flags remove values or formulas. ClearRangeInternal receives this
                // so it knows whether cell content is affected.
                bool removesData = ((manipulationOptions & GrapeCity.Spreadsheet.ManipulationOptions.RemoveDataFromRange) == GrapeCity.Spreadsheet.ManipulationOptions.RemoveDataFromRange || (manipulationOptions & GrapeCity.Spreadsheet.ManipulationOptions.RemoveFormula) == GrapeCity.Spreadsheet.ManipulationOptions.RemoveFormula);
                // ClearRangeInternal receives wsdd even when it is null; only the direct
                // SetExpression and ClearValue calls further down depend on isWorksheetModel.
                FarPoint.Win.Spread.Model.WorksheetDataModel wsdd = this.dataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                // wsdd is null when the data model is not a WorksheetDataModel. isWorksheetModel
                // guards every later direct use of wsdd.
                bool isWorksheetModel = (wsdd != null);

                // Branch for whole columns (row == -1). It clears the column headers, column
                // footers, data and formatting for the chosen columns.
                if (row == -1)
                {
                    // A full or formatting clear of whole columns also resets sorting and
                    // filtering on those columns.
                    if (!considerFilter && (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting))
                    {
                        // The range keeps the raw row -1 with the caller's column and count, so it
                        // stands for whole columns when compared with the sort range.
                        FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                        // The stored sort info is dropped only when the cleared columns fully
                        // contain the auto-filter sort range. A sort that reaches outside the
                        // cleared range is kept.
                        if (this.HasAutoFilterSort())
                        {
                            // The sort range is read from the worksheet's AutoFilter.Sort and
                            // wrapped in a CellRange so Contains can compare the two ranges.
                            FarPoint.Win.Spread.Model.CellRange range2 = new FarPoint.Win.Spread.Model.CellRange((this.worksheet as GrapeCity.Spreadsheet.Worksheet).AutoFilter.Sort.Range);
                            if (range.Contains(range2))
                            {
                                this.EnhancedSortInfo = null;
                            }
                        }
                        // The same true value goes to both the auto-sort helper and the filter
                        // helper below.
                        bool supportDefaultHeaderStyle = true;
                        // Auto-sort is switched off, the sort indicator flag is set to true and
                        // the column filters are removed, in that order and before any cell model
                        // changes.
                        this.SetColumnRangeAutoSortAllowed(column, columnCount, false, supportDefaultHeaderStyle);
                        this.SetColumnShowSortIndicator(column, columnCount, true);
                        this.ClearColumnFilters(column, columnCount, supportDefaultHeaderStyle);
                    }

                    // The fast path uses ranged Clear calls on the view column numbers directly.
                    // It is taken only when the column layout property p_f is 0. Otherwise the
                    // passes below map each view column to its model column one at a time.
                    if (this.columnLayout.p_f == 0)
                    {
                        if (hasManipulation)
                        {
                            // If the worksheet range clear reports failure, the method returns at
                            // once, with grouping still suspended.
                            worksheetCleared = this.ClearRangeInternal(wsdd, row, column, rowCount, columnCount, manipulationOptions, removesData);
                            if (!worksheetCleared)
                            {
                                return;
                            }
                            if (isWorksheetModel)
                            {
                                // For a worksheet model, the worksheet clear already covers the
                                // data cells, so the data-model pass is marked done.
                                dataCleared = true;
                            }
                        }

                        // A sub-default column header model clears itself with the manipulation
                        // flags. The flag set here also stops the generic header Clear calls below
                        // from running on it a second time.
                        FarPoint.Win.Spread.Model.SubDefaultSheetDataModel sdm1 = this.columnHeaderModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                        if (sdm1 != null)
                        {
                            sdm1.Clear(row, column, rowCount, columnCount, manipulationOptions);
                            columnHeaderSubCleared = true;
                        }
                        // The footer sub-model test is separate from the header one, so the
                        // header, the footer, both or neither may clear themselves here.
                        FarPoint.Win.Spread.Model.SubDefaultSheetDataModel sdm2 = this.columnFooterDataModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                        if (sdm2 != null)
                        {
                            sdm2.Clear(row, column, rowCount, columnCount, manipulationOptions);
                            columnFooterSubCleared = true;
                        }

                        // Exactly one header clear runs, chosen by the copy option and the
                        // interfaces the model implements. The header still counts as cleared even
                        // when its sub-model already did the work.
                        if (copyOptions == ClipboardCopyOptions.All && this.columnHeaderModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            // For All, the header is cleared through IRangeSupport with -1 for the
                            // row start and row count and the caller's view columns.
                            if (!columnHeaderSubCleared)
                            {
                                (this.columnHeaderModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                            }
                            columnHeaderCleared = true;
                        }
                        else if ((copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.columnHeaderModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                        {
                            if (!columnHeaderSubCleared)
                            {
                                (this.columnHeaderModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, column, -1, columnCount);
                            }
                            columnHeaderCleared = true;
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.columnHeaderModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                        {
                            if (!columnHeaderSubCleared)
                            {
                                (this.columnHeaderModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, column, -1, columnCount);
                            }
                            columnHeaderCleared = true;
                        }

                        // Formatting and AsStringSkipHidden match none of these branches, here or
                        // for the header above, so both content flags stay false and the early
                        // exit below cannot fire for those options.
                        if (copyOptions == ClipboardCopyOptions.All && this.columnFooterDataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (!columnFooterSubCleared)
                            {
                                (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                            }
                            columnFooterCleared = true;
                        }
                        else if ((copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.columnFooterDataModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                        {
                            if (!columnFooterSubCleared)
                            {
                                (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, column, -1, columnCount);
                            }
                            columnFooterCleared = true;
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.columnFooterDataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                        {
                            if (!columnFooterSubCleared)
                            {
                                (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, column, -1, columnCount);
                            }
                            columnFooterCleared = true;
                        }

                        // Header and footer styles, spans, the filter bar and the column axis are
                        // reset only for a formatting clear, or for a full clear that ignores the
                        // filter. A full clear inside a filtered area leaves formatting alone.
                        if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            if (this.columnHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!columnHeaderSubCleared)
                                {
                                    (this.columnHeaderStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                }
                                columnHeaderStyleCleared = true;
                            }
                            // Unlike the models around it, the filter bar is called with no
                            // interface check, and filterBarCleared is set on every pass through
                            // this block.
                            this.FilterBar.m_d(column, columnCount);
                            filterBarCleared = true;
                            if (this.columnFooterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!columnFooterSubCleared)
                                {
                                    (this.columnFooterStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                }
                                columnFooterStyleCleared = true;
                            }
                            if (this.columnHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!columnHeaderSubCleared)
                                {
                                    (this.columnHeaderSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                }
                                columnHeaderSpanCleared = true;
                            }
                            if (this.columnFooterSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!columnFooterSubCleared)
                                {
                                    (this.columnFooterSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                }
                                columnFooterSpanCleared = true;
                            }
                            // This passes column numbers to rowAxisModel2 and sets the column-axis
                            // flag. Throughout this branch, rowAxisModel2 is the model that resets
                            // column axis properties.
                            if (this.rowAxisModel2 is FarPoint.Win.Spread.Model.IMovable)
                            {
                                (this.rowAxisModel2 as FarPoint.Win.Spread.Model.IMovable).Clear(column, columnCount);
                                columnAxisCleared = true;
                            }
                        }
                        // A worksheet data model is skipped here because ClearRangeInternal has
                        // already cleared its cells.
                        if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                        {
                            // AsStringSkipHidden matches no branch here for any data model, so
                            // dataCleared stays false and the later pass that skips hidden rows
                            // and columns does the work.
                            if (copyOptions == ClipboardCopyOptions.All && this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                dataCleared = true;
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, column, -1, columnCount);
                                dataCleared = true;
                            }
                            else if (copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, column, -1, columnCount);
                                dataCleared = true;
                            }
                        }

                        if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            if (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                // A WorksheetStyleModel is not cleared directly but still counts
                                // as cleared, because the worksheet manipulation covers its
                                // styles.
                                if (!(this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                {
                                    (this.styleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                }
                                styleCleared = true;
                            }
                            if (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                (this.spanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                spanCleared = true;
                            }
                            // sparklinesCleared starts true for every option but All, and this
                            // block admits All only when considerFilter is false, so this call
                            // runs only for an unfiltered full clear with a sparkline container.
                            if (this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport && !sparklinesCleared)
                            {
                                (this.sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, column, -1, columnCount);
                                sparklinesCleared = true;
                            }
                        }
                    }

                    // Early exit once every model this option affects has been cleared by ranged
                    // calls. It applies only to a concrete column, not column -1. With the filter
                    // respected, only the content models must be done. Drawings in the cleared
                    // area are updated before returning when the filter is ignored.
                    if (column >= 0 && columnHeaderCleared && dataCleared && columnFooterCleared && (considerFilter || (columnHeaderStyleCleared && columnHeaderSpanCleared && columnFooterStyleCleared && columnFooterSpanCleared && sparklinesCleared && columnAxisCleared && styleCleared && spanCleared)))
                    {
                        if (!considerFilter)
                        {
                            this.DrawingContainer.m_ae(startRow, startColumn, endRow, endColumn);
                        }
                        // This repeats the restore at the end of the method, because returning
                        // here skips that one.
                        if (restoreGrouping && rowGroupSupport2 != null)
                        {
                            // The saved state is written back before any regroup, so
                            // RegroupSortedRange runs with grouping no longer suspended.
                            rowGroupSupport2.SuspendGrouping = oldSuspendGrouping;
                            if (!oldSuspendGrouping)
                            {
                                // row is always -1 in this branch and is passed as it is, next to
                                // the view bounds startRow and endRow.
                                this.RegroupSortedRange(rowGroupSupport2, startColumn, endColumn, row, startRow, endRow);
                            }
                        }
                        // This return skips nothing but the final restore already done above:
                        // column >= 0 rules out the whole-row and whole-sheet steps, and row -1
                        // rules out the block branch.
                        return;
                    }

                    // Second tier: ranged clears for anything the fast path did not handle, now
                    // mapping each view column to its model column. When column and columnCount
                    // are both -1, a single whole-sheet call is used instead of a loop.
                    if (!worksheetCleared && hasManipulation)
                    {
                        // Only the pair column -1 and columnCount -1 takes the single call; any
                        // other range is cleared one mapped model column at a time.
                        if (column == -1 && columnCount == -1)
                        {
                            worksheetCleared = this.ClearRangeInternal(wsdd, -1, -1, -1, -1, manipulationOptions, removesData);
                            if (!worksheetCleared)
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
                            // Each view column is cleared as a one-column model range, because
                            // reordered view columns need not be contiguous in the model. For
                            // example, view columns 2 to 3 might map to model columns 5 and 1.
                            for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                            {
                                // Each call overwrites worksheetCleared; a refused column returns
                                // at once, leaving the columns before it already cleared and the
                                // batch closed by the finally block.
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                worksheetCleared = this.ClearRangeInternal(wsdd, -1, modelColumn, -1, 1, manipulationOptions, removesData);
                                if (!worksheetCleared)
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

                    // For All, a header that the fast path did not clear, for example because
                    // columnLayout.p_f is not 0, is cleared here one mapped column at a time.
                    if (!columnHeaderCleared && copyOptions == ClipboardCopyOptions.All && this.columnHeaderModel is FarPoint.Win.Spread.Model.IRangeSupport)
                    {
                        if (column == -1 && columnCount == -1)
                        {
                            (this.columnHeaderModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                        }
                        else
                        {
                            // For column 2 and columnCount 3 this visits view columns 2, 3 and 4,
                            // and clears each at its own model column with a width of 1.
                            for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnHeaderModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                            }
                        }
                        columnHeaderCleared = true;
                    }
                    else if (!columnHeaderCleared && (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.columnHeaderModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                    {
                        if (column == -1 && columnCount == -1)
                        {
                            (this.columnHeaderModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnHeaderModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, modelColumn, -1, 1);
                            }
                        }
                        columnHeaderCleared = true;
                    }
                    else if (!columnHeaderCleared && copyOptions == ClipboardCopyOptions.Formulas && this.columnHeaderModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                    {
                        if (column == -1 && columnCount == -1)
                        {
                            (this.columnHeaderModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnHeaderModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, modelColumn, -1, 1);
                            }
                        }
                        columnHeaderCleared = true;
                    }

                    // The footer follows the same three-way choice as the header, one branch per
                    // copy option, and again only while its flag is false.
                    if (!columnFooterCleared && copyOptions == ClipboardCopyOptions.All && this.columnFooterDataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                    {
                        if (column == -1 && columnCount == -1)
                        {
                            (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                        }
                        else
                        {
                            // The mapping is computed again for every model, so the header, footer
                            // and data passes land on the same model columns for a given view
                            // column.
                            for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                            }
                        }
                        columnFooterCleared = true;
                    }
                    else if (!columnFooterCleared && (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.columnFooterDataModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                    {
                        if (column == -1 && columnCount == -1)
                        {
                            (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, modelColumn, -1, 1);
                            }
                        }
                        columnFooterCleared = true;
                    }
                    else if (!columnFooterCleared && copyOptions == ClipboardCopyOptions.Formulas && this.columnFooterDataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                    {
                        if (column == -1 && columnCount == -1)
                        {
                            (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, modelColumn, -1, 1);
                            }
                        }
                        columnFooterCleared = true;
                    }

                    // A worksheet data model is left out because its cells go through
                    // ClearRangeInternal; when that did not run, the cell-level pass further down
                    // handles it.
                    if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                    {
                        if (!dataCleared && copyOptions == ClipboardCopyOptions.All && this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.dataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            dataCleared = true;
                        }
                        else if (!dataCleared && (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.dataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, modelColumn, -1, 1);
                                }
                            }
                            dataCleared = true;
                        }
                        else if (!dataCleared && copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.dataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, modelColumn, -1, 1);
                                }
                            }
                            dataCleared = true;
                        }
                    }

                    // This second formatting pass runs under the same condition as the fast-path
                    // one and touches only the models whose flags are still false.
                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        if (!columnHeaderStyleCleared && this.columnHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.columnHeaderStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.columnHeaderStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            columnHeaderStyleCleared = true;
                        }
                        // Here each view column is mapped before the filter bar is reset, while
                        // the fast path passed the view column range as it was.
                        if (!filterBarCleared)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                this.FilterBar.m_d(-1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    // Each filter bar reset covers one mapped model column with a
                                    // width of 1.
                                    this.FilterBar.m_d(modelColumn, 1);
                                }
                            }
                            filterBarCleared = true;
                        }
                        if (!columnFooterStyleCleared && this.columnFooterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.columnFooterStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.columnFooterStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            columnFooterStyleCleared = true;
                        }
                        if (!columnHeaderSpanCleared && this.columnHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.columnHeaderSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.columnHeaderSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            columnHeaderSpanCleared = true;
                        }
                        if (!columnFooterSpanCleared && this.columnFooterSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.columnFooterSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.columnFooterSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            columnFooterSpanCleared = true;
                        }
                        // The column axis is again reset through rowAxisModel2, with one IMovable
                        // Clear per mapped column.
                        if (!columnAxisCleared && this.rowAxisModel2 is FarPoint.Win.Spread.Model.IMovable)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.rowAxisModel2 as FarPoint.Win.Spread.Model.IMovable).Clear(-1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.rowAxisModel2 as FarPoint.Win.Spread.Model.IMovable).Clear(modelColumn, 1);
                                }
                            }
                            columnAxisCleared = true;
                        }
                        // The worksheet style test comes first, so such a model is marked done
                        // here without any call, even when the fast path did not run.
                        if (this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                        {
                            styleCleared = true;
                        }
                        else if (!styleCleared && this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.styleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.styleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                        }
                        if (!spanCleared && this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.spanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.spanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            spanCleared = true;
                        }
                        if (!sparklinesCleared && this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (column == -1 && columnCount == -1)
                            {
                                (this.sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                            }
                            else
                            {
                                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, modelColumn, -1, 1);
                                }
                            }
                            sparklinesCleared = true;
                        }
                    }

                    // Same early exit as before, checked again after the ranged passes.
                    if (column >= 0 && columnHeaderCleared && dataCleared && columnFooterCleared && (considerFilter || (columnHeaderStyleCleared && columnHeaderSpanCleared && columnFooterStyleCleared && columnFooterSpanCleared && sparklinesCleared && columnAxisCleared && styleCleared && spanCleared)))
                    {
                        if (!considerFilter)
                        {
                            this.DrawingContainer.m_ae(startRow, startColumn, endRow, endColumn);
                        }
                        if (restoreGrouping && rowGroupSupport2 != null)
                        {
                            rowGroupSupport2.SuspendGrouping = oldSuspendGrouping;
                            if (!oldSuspendGrouping)
                            {
                                this.RegroupSortedRange(rowGroupSupport2, startColumn, endColumn, row, startRow, endRow);
                            }
                        }
                        return;
                    }

                    // Third tier: cell-by-cell clearing for models that support none of the ranged
                    // interfaces. The expression at row -1 is the column-level formula and is
                    // cleared first.
                    if (!columnHeaderCleared)
                    {
                        // This fallback loops from startColumn to endColumn, so column -1 covers
                        // every view column from 0 up to ColumnCount - 1.
                        if (copyOptions == ClipboardCopyOptions.All)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                if (this.columnHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                {
                                    (this.columnHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(-1, modelColumn, null);
                                }
                                // Every header row of the mapped column is visited, and the header
                                // row count comes from columnHeaderModel, not from the data model.
                                for (int rowIndex = 0; rowIndex < this.columnHeaderModel.RowCount; rowIndex++)
                                {
                                    this.columnHeaderModel.SetNote(rowIndex, modelColumn, null);
                                    this.columnHeaderModel.SetTag(rowIndex, modelColumn, null);
                                    if (this.columnHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        (this.columnHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, modelColumn, null);
                                    }
                                    // The value is set to null last, after the note, tag and
                                    // expression of the cell have been removed.
                                    this.columnHeaderModel.SetValue(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                        {
                            // Values and AsString only set header values to null; header notes,
                            // tags and expressions are kept.
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                for (int rowIndex = 0; rowIndex < this.columnHeaderModel.RowCount; rowIndex++)
                                {
                                    this.columnHeaderModel.SetValue(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.columnHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            // A header model without IExpressionSupport has nothing cleared for
                            // Formulas.
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(-1, modelColumn, null);
                                for (int rowIndex = 0; rowIndex < this.columnHeaderModel.RowCount; rowIndex++)
                                {
                                    (this.columnHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            // When there is no owning spread, -1 is passed as the default row
                            // height to the size helper.
                            int hiddenDefaultRowHeight = (spread == null) ? (-1) : spread.ActiveSkin.DefaultColumnHeaderRowHeight;
                            // The skip test is made on the view column before it is mapped, over
                            // the whole range from startColumn to endColumn.
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                // A column counts as hidden when it is not visible or its width is
                                // 0, so a visible column of width 0 is skipped as well.
                                if (this.GetColumnVisible(viewColumn) && this.GetColumnWidth(viewColumn) != 0)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    for (int rowIndex = 0; rowIndex < this.columnHeaderModel.RowCount; rowIndex++)
                                    {
                                        // Only header rows that are visible and have a nonzero
                                        // size are cleared, so hidden header rows keep their
                                        // values.
                                        if (this.columnAxisModel.GetVisible(rowIndex) && this.GetRowSizeOrDefault(rowIndex, hiddenDefaultRowHeight) != 0)
                                        {
                                            this.columnHeaderModel.SetValue(rowIndex, modelColumn, null);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!columnFooterCleared)
                    {
                        // The footer fallback mirrors the header one, bounded by the footer
                        // model's own row count.
                        if (copyOptions == ClipboardCopyOptions.All)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                if (this.columnFooterDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                {
                                    (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(-1, modelColumn, null);
                                }
                                // Footer rows are counted with columnFooterDataModel.RowCount.
                                for (int rowIndex = 0; rowIndex < this.columnFooterDataModel.RowCount; rowIndex++)
                                {
                                    this.columnFooterDataModel.SetNote(rowIndex, modelColumn, null);
                                    this.columnFooterDataModel.SetTag(rowIndex, modelColumn, null);
                                    if (this.columnFooterDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, modelColumn, null);
                                    }
                                    this.columnFooterDataModel.SetValue(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                for (int rowIndex = 0; rowIndex < this.columnFooterDataModel.RowCount; rowIndex++)
                                {
                                    this.columnFooterDataModel.SetValue(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.columnFooterDataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(-1, modelColumn, null);
                                for (int rowIndex = 0; rowIndex < this.columnFooterDataModel.RowCount; rowIndex++)
                                {
                                    (this.columnFooterDataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            int hiddenDefaultRowHeight = (spread == null) ? (-1) : spread.ActiveSkin.DefaultColumnFooterRowHeight;
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                if (this.GetColumnVisible(viewColumn) && this.GetColumnWidth(viewColumn) != 0)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    for (int rowIndex = 0; rowIndex < this.columnFooterDataModel.RowCount; rowIndex++)
                                    {
                                        // The footer visibility test uses GetColumnSizeOrDefault
                                        // on the footer row index, together with the footer
                                        // row-height default.
                                        if (this.columnFooterAxisModel.GetVisible(rowIndex) && this.GetColumnSizeOrDefault(rowIndex, hiddenDefaultRowHeight) != 0)
                                        {
                                            this.columnFooterDataModel.SetValue(rowIndex, modelColumn, null);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // dataCleared is still false here, for example, for AsStringSkipHidden or for
                    // a data model that lacks the ranged data interfaces.
                    if (!dataCleared)
                    {
                        if (copyOptions == ClipboardCopyOptions.All)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                {
                                    (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(-1, modelColumn, null);
                                }
                                // Every data model row is visited, because this branch clears
                                // whole columns.
                                for (int rowIndex = 0; rowIndex < this.dataModel.RowCount; rowIndex++)
                                {
                                    clearRow = true;
                                    // Group header and group footer rows are skipped, so the group
                                    // structure survives the clear. RefreshGroupRow runs after
                                    // each row that is cleared.
                                    if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(rowIndex) || rowGroupFooterSupport.IsGroup(rowIndex)))
                                    {
                                        clearRow = false;
                                    }
                                    if (clearRow)
                                    {
                                        this.dataModel.SetNote(rowIndex, modelColumn, null);
                                        this.dataModel.SetTag(rowIndex, modelColumn, null);
                                        if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, modelColumn, null);
                                        }
                                        this.dataModel.SetValue(rowIndex, modelColumn, null);
                                        // RefreshGroupRow runs once per cleared cell, so clearing
                                        // 3 columns refreshes each ordinary data row 3 times.
                                        this.RefreshGroupRow(rowIndex);
                                    }
                                }
                            }
                            dataCleared = true;
                        }
                        else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                for (int rowIndex = 0; rowIndex < this.dataModel.RowCount; rowIndex++)
                                {
                                    clearRow = true;
                                    if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(rowIndex) || rowGroupFooterSupport.IsGroup(rowIndex)))
                                    {
                                        clearRow = false;
                                    }
                                    if (clearRow)
                                    {
                                        // Values and AsString set only the value to null and then
                                        // refresh the group row.
                                        this.dataModel.SetValue(rowIndex, modelColumn, null);
                                        this.RefreshGroupRow(rowIndex);
                                    }
                                }
                            }
                            dataCleared = true;
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(-1, modelColumn, null);
                                for (int rowIndex = 0; rowIndex < this.dataModel.RowCount; rowIndex++)
                                {
                                    (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, modelColumn, null);
                                }
                            }
                            // Clearing only formulas leaves grouping suspended. SuspendGrouping is
                            // therefore not restored, and no regrouping is done at the end of the
                            // call.
                            restoreGrouping = false;
                            dataCleared = true;
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            // Builds the list of visible, nonzero-height model rows that are not
                            // group rows. This is done once, then reused for every visible column.
                            List<int> list = new List<int>();
                            // The loop runs over view rows 0 to RowCount - 1, tests visibility and
                            // height on the view row, and only then maps it to a model row.
                            for (int viewRow = 0; viewRow < this.dataModel.RowCount; viewRow++)
                            {
                                if (this.GetRowVisible(viewRow) && this.GetRowHeight(viewRow) != 0)
                                {
                                    int modelRow = this.GetModelRowFromViewRow(viewRow);
                                    if (rowGroupFooterSupport == null || (!rowGroupFooterSupport.IsGroupFooter(modelRow) && !rowGroupFooterSupport.IsGroup(modelRow)))
                                    {
                                        list.Add(modelRow);
                                        // When the clear covers whole rows of a worksheet model,
                                        // each listed row's row-level formula is removed as well.
                                        if (isWorksheetModel && column == -1)
                                        {
                                            wsdd.SetExpression(modelRow, -1, (GrapeCity.CalcEngine.Expression)null, false);
                                        }
                                    }
                                }
                            }
                            // Columns are filtered the same way, by visibility and a nonzero
                            // width, before the listed rows are cleared in each of them.
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                if (this.GetColumnVisible(viewColumn) && this.GetColumnWidth(viewColumn) != 0)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    if (isWorksheetModel)
                                    {
                                        // This test is always true inside the whole-column branch,
                                        // so the column-level formula is always removed for each
                                        // visible column.
                                        if (row == -1)
                                        {
                                            wsdd.SetExpression(-1, modelColumn, (GrapeCity.CalcEngine.Expression)null, false);
                                        }
                                        foreach (int listedRow in list)
                                        {
                                            // A worksheet model clears values through ClearValue.
                                            // Other models set the value to null and refresh the
                                            // group row.
                                            wsdd.ClearValue(listedRow, modelColumn);
                                        }
                                    }
                                    else
                                    {
                                        foreach (int listedRow in list)
                                        {
                                            // Each listed row is refreshed once for every visible
                                            // column it is cleared in.
                                            this.dataModel.SetValue(listedRow, modelColumn, null);
                                            this.RefreshGroupRow(listedRow);
                                        }
                                    }
                                }
                            }
                            dataCleared = true;
                        }
                    }

                    // The formatting fallbacks run under the same option and filter condition as
                    // the ranged formatting passes above.
                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        if (!columnHeaderStyleCleared)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                // Index -1 clears the column-level style, and each header row then
                                // gets its cell-level style cleared.
                                this.columnHeaderStyleModel.SetDirectInfo(-1, modelColumn, null);
                                for (int rowIndex = 0; rowIndex < this.columnHeaderModel.RowCount; rowIndex++)
                                {
                                    // Header style rows are counted with
                                    // columnHeaderModel.RowCount, the same bound the header
                                    // content passes use.
                                    this.columnHeaderStyleModel.SetDirectInfo(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        if (!filterBarCleared)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                // The filter bar has one row, so only row 0 is cleared for each
                                // column.
                                this.FilterBarInnerStyleModel.SetDirectInfo(0, modelColumn, null);
                            }
                        }
                        if (!columnFooterStyleCleared)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                // The footer mirrors the header: the column-level style at row -1
                                // first, then each footer row.
                                this.columnFooterStyleModel.SetDirectInfo(-1, modelColumn, null);
                                for (int rowIndex = 0; rowIndex < this.columnFooterDataModel.RowCount; rowIndex++)
                                {
                                    this.columnFooterStyleModel.SetDirectInfo(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        if (!columnAxisCleared)
                        {
                            // The axis properties of each mapped column are reset on
                            // rowAxisModel2, the same model the ranged axis passes above use.
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                // Each listed axis property is reset to its default one at a time,
                                // rather than clearing the whole axis entry.
                                this.rowAxisModel2.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.MergePolicy);
                                this.rowAxisModel2.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.PageBreak);
                                this.rowAxisModel2.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Resizable);
                                this.rowAxisModel2.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                this.rowAxisModel2.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.SortIndicator);
                                this.rowAxisModel2.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Tag);
                                this.rowAxisModel2.ResetProperty(modelColumn, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible);
                            }
                        }
                        if (!columnHeaderSpanCleared)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                for (int rowIndex = 0; rowIndex < this.columnHeaderModel.RowCount; rowIndex++)
                                {
                                    // Spans are removed at each header cell, so the loop makes one
                                    // Remove call per header row and mapped column.
                                    this.columnHeaderSpanModel.Remove(rowIndex, modelColumn);
                                }
                            }
                        }
                        if (!columnFooterSpanCleared)
                        {
                            // Footer spans are removed at every footer row of each mapped column.
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                for (int rowIndex = 0; rowIndex < this.columnFooterDataModel.RowCount; rowIndex++)
                                {
                                    this.columnFooterSpanModel.Remove(rowIndex, modelColumn);
                                }
                            }
                        }
                        if (!styleCleared)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                // The data style is cleared at the column level first and then at
                                // every data row, not only the rows of a range.
                                this.styleModel.SetDirectInfo(-1, modelColumn, null);
                                for (int rowIndex = 0; rowIndex < this.dataModel.RowCount; rowIndex++)
                                {
                                    this.styleModel.SetDirectInfo(rowIndex, modelColumn, null);
                                }
                            }
                        }
                        if (!spanCleared)
                        {
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                for (int rowIndex = 0; rowIndex < this.dataModel.RowCount; rowIndex++)
                                {
                                    // Spans are removed at every data row of each column: 1000
                                    // rows and 3 columns make 3000 Remove calls.
                                    this.spanModel.Remove(rowIndex, modelColumn);
                                }
                            }
                        }
                        if (!sparklinesCleared)
                        {
                            // sparklinesCleared starts true when there is no sparkline container,
                            // so this loop is reached only when a container exists.
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                for (int rowIndex = 0; rowIndex < this.dataModel.RowCount; rowIndex++)
                                {
                                    this.sparklineContainer.RemoveSparkline(rowIndex, modelColumn);
                                }
                            }
                        }
                    }

                    // The drawings are updated only when the column axis was reset by a ranged
                    // call and the filter is ignored.
                    if (!considerFilter && columnAxisCleared)
                    {
                        this.DrawingContainer.m_ae(startRow, startColumn, endRow, endColumn);
                    }
                }

                // Branch for whole rows (column == -1). It mirrors the column branch, working on
                // row headers and row axes. When both row and column are -1, this branch runs
                // after the column branch, so its flags carry over and it skips work already done
                // there.
                if (column == -1)
                {
                    // A ranged fast path is used only when the row layout property p_f is 0.
                    if (this.rowLayout.p_f == 0)
                    {
                        // On a whole-sheet clear the column branch has already set
                        // worksheetCleared, so the worksheet is not cleared a second time here.
                        if (!worksheetCleared && hasManipulation)
                        {
                            worksheetCleared = this.ClearRangeInternal(wsdd, row, column, rowCount, columnCount, manipulationOptions, removesData);
                            if (!worksheetCleared)
                            {
                                return;
                            }
                            if (isWorksheetModel)
                            {
                                dataCleared = true;
                            }
                        }
                        if (!rowHeaderSubCleared)
                        {
                            // sdm3 receives the raw range and the manipulation flags, in the same
                            // way as the column header and footer sub-models.
                            FarPoint.Win.Spread.Model.SubDefaultSheetDataModel sdm3 = this.rowHeaderModel as FarPoint.Win.Spread.Model.SubDefaultSheetDataModel;
                            if (sdm3 != null)
                            {
                                sdm3.Clear(row, column, rowCount, columnCount, manipulationOptions);
                                rowHeaderSubCleared = true;
                            }
                        }
                        // Formatting and AsStringSkipHidden again match none of these branches,
                        // which leaves rowHeaderCleared false for the fallbacks below.
                        if (copyOptions == ClipboardCopyOptions.All && this.rowHeaderModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (!rowHeaderSubCleared)
                            {
                                (this.rowHeaderModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, -1, rowCount, -1);
                            }
                            rowHeaderCleared = true;
                        }
                        else if ((copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.rowHeaderModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                        {
                            if (!rowHeaderSubCleared)
                            {
                                (this.rowHeaderModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(row, -1, rowCount, -1);
                            }
                            rowHeaderCleared = true;
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.rowHeaderModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                        {
                            if (!rowHeaderSubCleared)
                            {
                                (this.rowHeaderModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(row, -1, rowCount, -1);
                            }
                            rowHeaderCleared = true;
                        }
                        if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                        {
                            if (copyOptions == ClipboardCopyOptions.All && this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, -1, rowCount, -1);
                                dataCleared = true;
                            }
                            else if ((copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(row, -1, rowCount, -1);
                                dataCleared = true;
                            }
                            else if (copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(row, -1, rowCount, -1);
                                dataCleared = true;
                            }
                        }
                        if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            if (this.rowHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!rowHeaderSubCleared)
                                {
                                    (this.rowHeaderStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, -1, rowCount, -1);
                                }
                                rowHeaderStyleCleared = true;
                            }
                            if (this.rowHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!rowHeaderSubCleared)
                                {
                                    (this.rowHeaderSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, -1, rowCount, -1);
                                }
                                rowHeaderSpanCleared = true;
                            }
                            // rowAxisModel takes the row start and count; it is the row
                            // counterpart of rowAxisModel2 in the column branch.
                            if (this.rowAxisModel is FarPoint.Win.Spread.Model.IMovable)
                            {
                                (this.rowAxisModel as FarPoint.Win.Spread.Model.IMovable).Clear(row, rowCount);
                                rowAxisCleared = true;
                            }
                            if (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!(this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                {
                                    (this.styleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, -1, rowCount, -1);
                                }
                                styleCleared = true;
                            }
                            if (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                // The range Clear call is skipped when the span model is exactly
                                // DefaultSheetSpanModel; its spans are then cleared by the passes below.
                                if (this.spanModel.GetType() != typeof(FarPoint.Win.Spread.Model.DefaultSheetSpanModel))
                                {
                                    (this.spanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, -1, rowCount, -1);
                                    spanCleared = true;
                                }
                            }
                            if (this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport && !sparklinesCleared)
                            {
                                (this.sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, -1, rowCount, -1);
                                sparklinesCleared = true;
                            }
                        }
                    }

                    // This second tier runs when the fast path was skipped, for example when
                    // rowLayout.p_f is not 0, and the option has manipulation flags.
                    if (!worksheetCleared && hasManipulation)
                    {
                        if (row == -1)
                        {
                            // Row -1 here means both axes are whole, so one call with -1 for every
                            // argument covers the sheet.
                            worksheetCleared = this.ClearRangeInternal(wsdd, -1, -1, -1, -1, manipulationOptions, removesData);
                            if (!worksheetCleared)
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
                            // Each view row is cleared as a one-row model range, because sorted or
                            // reordered view rows may be scattered in the model.
                            for (int viewRow = row; viewRow < row + rowCount; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                // Each view row becomes a one-row range at its model row, and the
                                // first refused row returns at once.
                                worksheetCleared = this.ClearRangeInternal(wsdd, modelRow, -1, 1, -1, manipulationOptions, removesData);
                                if (!worksheetCleared)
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
                    if (!rowHeaderCleared && copyOptions == ClipboardCopyOptions.All && this.rowHeaderModel is FarPoint.Win.Spread.Model.IRangeSupport)
                    {
                        // Only row is tested for the single call, because column is already -1 in
                        // this branch.
                        if (row == -1)
                        {
                            (this.rowHeaderModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int viewRow = row; viewRow < row + rowCount; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.rowHeaderModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, -1, 1, -1);
                            }
                        }
                        rowHeaderCleared = true;
                    }
                    else if (!rowHeaderCleared && (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.rowHeaderModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                    {
                        if (row == -1)
                        {
                            (this.rowHeaderModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int viewRow = row; viewRow < row + rowCount; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.rowHeaderModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(modelRow, -1, 1, -1);
                            }
                        }
                        rowHeaderCleared = true;
                    }
                    else if (!rowHeaderCleared && copyOptions == ClipboardCopyOptions.Formulas && this.rowHeaderModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                    {
                        if (row == -1)
                        {
                            (this.rowHeaderModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int viewRow = row; viewRow < row + rowCount; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.rowHeaderModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(modelRow, -1, 1, -1);
                            }
                        }
                        rowHeaderCleared = true;
                    }
                    if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                    {
                        if (!dataCleared && copyOptions == ClipboardCopyOptions.All && this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            // The data pass loops from startRow to endRow even for row -1, where
                            // it walks view rows 0 to RowCount - 1 one at a time.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.dataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, -1, 1, -1);
                            }
                            dataCleared = true;
                        }
                        else if (!dataCleared && (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(modelRow, -1, 1, -1);
                            }
                            dataCleared = true;
                        }
                        else if (!dataCleared && copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(modelRow, -1, 1, -1);
                            }
                            dataCleared = true;
                        }
                    }
                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        // Row header styles are cleared per mapped row with an IRangeSupport call
                        // of height 1.
                        if (!rowHeaderStyleCleared && this.rowHeaderStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.rowHeaderStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, -1, 1, -1);
                            }
                            rowHeaderStyleCleared = true;
                        }
                        if (!rowHeaderSpanCleared && this.rowHeaderSpanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.rowHeaderSpanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, -1, 1, -1);
                            }
                            rowHeaderSpanCleared = true;
                        }
                        if (!rowAxisCleared && this.rowAxisModel is FarPoint.Win.Spread.Model.IMovable)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.rowAxisModel as FarPoint.Win.Spread.Model.IMovable).Clear(modelRow, 1);
                            }
                            rowAxisCleared = true;
                        }
                        if (this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                        {
                            styleCleared = true;
                        }
                        else if (!styleCleared && this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.styleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, -1, 1, -1);
                            }
                            styleCleared = true;
                        }
                        if (!spanCleared && this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.spanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, -1, 1, -1);
                            }
                            spanCleared = true;
                        }
                        if (!sparklinesCleared && this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, -1, 1, -1);
                            }
                            sparklinesCleared = true;
                        }
                    }

                    // Cell-level row header fallback, taken when no ranged interface cleared the
                    // header.
                    if (!rowHeaderCleared)
                    {
                        if (copyOptions == ClipboardCopyOptions.All)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                // Column -1 holds the row-level expression, which is removed
                                // before the cells of the row.
                                if (this.rowHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                {
                                    (this.rowHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, -1, null);
                                }
                                // Every row header column is visited, up to
                                // rowHeaderModel.ColumnCount.
                                for (int columnIndex = 0; columnIndex < this.rowHeaderModel.ColumnCount; columnIndex++)
                                {
                                    this.rowHeaderModel.SetNote(modelRow, columnIndex, null);
                                    this.rowHeaderModel.SetTag(modelRow, columnIndex, null);
                                    if (this.rowHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        (this.rowHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, columnIndex, null);
                                    }
                                    this.rowHeaderModel.SetValue(modelRow, columnIndex, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                        {
                            // Values and AsString set only the row header values to null.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int columnIndex = 0; columnIndex < this.rowHeaderModel.ColumnCount; columnIndex++)
                                {
                                    this.rowHeaderModel.SetValue(modelRow, columnIndex, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.rowHeaderModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            // Formulas clears the row-level expression first and then each header
                            // cell's expression, and only when the header model has
                            // IExpressionSupport.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.rowHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, -1, null);
                                for (int columnIndex = 0; columnIndex < this.rowHeaderModel.ColumnCount; columnIndex++)
                                {
                                    (this.rowHeaderModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, columnIndex, null);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            // The skin's default row header column width is used here, or -1 when
                            // there is no owning spread.
                            int defaultWidth = (spread == null) ? (-1) : spread.ActiveSkin.DefaultRowHeaderColumnWidth;
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                if (this.GetRowVisible(viewRow) && this.GetRowHeight(viewRow) != 0)
                                {
                                    int modelRow = this.GetModelRowFromViewRow(viewRow);
                                    for (int columnIndex = 0; columnIndex < this.rowHeaderModel.ColumnCount; columnIndex++)
                                    {
                                        // A row header column is cleared only when
                                        // rowHeaderAxisModel marks it visible and its size, with
                                        // the default above, is not 0.
                                        if (this.rowHeaderAxisModel.GetVisible(columnIndex) && this.GetAxisSizeOrDefault(columnIndex, defaultWidth) != 0)
                                        {
                                            this.rowHeaderModel.SetValue(modelRow, columnIndex, null);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!dataCleared)
                    {
                        if (copyOptions == ClipboardCopyOptions.All)
                        {
                            // Each view row is mapped first, and the group test is made on the
                            // model row, while the column branch tests its data row index
                            // directly.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                clearRow = true;
                                if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(modelRow) || rowGroupFooterSupport.IsGroup(modelRow)))
                                {
                                    clearRow = false;
                                }
                                if (clearRow)
                                {
                                    // The row-level expression at column -1 is removed once per
                                    // row, before the data cells.
                                    if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, -1, null);
                                    }
                                    // Every data column of the row is visited, because this branch
                                    // clears whole rows.
                                    for (int columnIndex = 0; columnIndex < this.dataModel.ColumnCount; columnIndex++)
                                    {
                                        this.dataModel.SetNote(modelRow, columnIndex, null);
                                        this.dataModel.SetTag(modelRow, columnIndex, null);
                                        if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, columnIndex, null);
                                        }
                                        this.dataModel.SetValue(modelRow, columnIndex, null);
                                    }
                                    // Here RefreshGroupRow runs once per cleared row, after all
                                    // its columns, while the column branch refreshes once per
                                    // cell.
                                    this.RefreshGroupRow(modelRow);
                                    // The data counts as cleared as soon as one row that is not a
                                    // group row has been cleared.
                                    dataCleared = true;
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                clearRow = true;
                                if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(modelRow) || rowGroupFooterSupport.IsGroup(modelRow)))
                                {
                                    clearRow = false;
                                }
                                if (clearRow)
                                {
                                    for (int columnIndex = 0; columnIndex < this.dataModel.ColumnCount; columnIndex++)
                                    {
                                        this.dataModel.SetValue(modelRow, columnIndex, null);
                                    }
                                    this.RefreshGroupRow(modelRow);
                                    // As in the All pass, dataCleared stays false when every row
                                    // in the range is a group header or footer row.
                                    dataCleared = true;
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, -1, null);
                                for (int columnIndex = 0; columnIndex < this.dataModel.ColumnCount; columnIndex++)
                                {
                                    (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, columnIndex, null);
                                }
                            }
                            restoreGrouping = false;
                            dataCleared = true;
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            List<int> list = new List<int>();
                            // Collects the visible, nonzero-width model columns once, then reuses
                            // them for every visible row.
                            for (int viewColumn = 0; viewColumn < this.dataModel.ColumnCount; viewColumn++)
                            {
                                // Column visibility and width are judged on the view column before
                                // it is mapped.
                                if (this.GetColumnVisible(viewColumn) && this.GetColumnWidth(viewColumn) != 0)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    list.Add(modelColumn);
                                    // When the clear covers whole columns of a worksheet model,
                                    // the column-level formulas of the visible columns are also
                                    // removed.
                                    if (isWorksheetModel && row == -1)
                                    {
                                        wsdd.SetExpression(-1, modelColumn, (GrapeCity.CalcEngine.Expression)null, false);
                                    }
                                }
                            }
                            // Only visible rows with a nonzero height inside the range are
                            // cleared.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                if (this.GetRowVisible(viewRow) && this.GetRowHeight(viewRow) != 0)
                                {
                                    int modelRow = this.GetModelRowFromViewRow(viewRow);
                                    clearRow = true;
                                    if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(modelRow) || rowGroupFooterSupport.IsGroup(modelRow)))
                                    {
                                        clearRow = false;
                                    }
                                    if (clearRow)
                                    {
                                        if (isWorksheetModel)
                                        {
                                            if (column == -1)
                                            {
                                                // For a worksheet model, the row-level formula of
                                                // each visible, non-group row is removed before its
                                                // listed cells are cleared.
                                                wsdd.SetExpression(modelRow, -1, (GrapeCity.CalcEngine.Expression)null, false);
                                            }
                                            foreach (int listedColumn in list)
                                            {
                                                wsdd.ClearValue(modelRow, listedColumn);
                                            }
                                        }
                                        else
                                        {
                                            foreach (int listedColumn in list)
                                            {
                                                this.dataModel.SetValue(modelRow, listedColumn, null);
                                            }
                                        }
                                        // The row is refreshed once, after all its visible columns
                                        // are cleared.
                                        this.RefreshGroupRow(modelRow);
                                    }
                                }
                            }
                            dataCleared = true;
                        }
                    }

                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        if (!rowHeaderStyleCleared)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                // The row-level header style at column -1 is cleared before each
                                // row header cell.
                                this.rowHeaderStyleModel.SetDirectInfo(modelRow, -1, null);
                                for (int columnIndex = 0; columnIndex < this.rowHeaderModel.ColumnCount; columnIndex++)
                                {
                                    this.rowHeaderStyleModel.SetDirectInfo(modelRow, columnIndex, null);
                                }
                            }
                        }
                        if (!rowAxisCleared)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                // The same seven axis properties as in the column branch are
                                // reset, here on rowAxisModel for each mapped model row.
                                this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.MergePolicy);
                                this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.PageBreak);
                                this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Resizable);
                                this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.SortIndicator);
                                this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Tag);
                                this.rowAxisModel.ResetProperty(modelRow, FarPoint.Win.Spread.Model.SheetAxisProperty.Visible);
                            }
                        }
                        if (!rowHeaderSpanCleared)
                        {
                            // Row header spans are removed at each row header column of every
                            // mapped row.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int columnIndex = 0; columnIndex < this.rowHeaderModel.ColumnCount; columnIndex++)
                                {
                                    this.rowHeaderSpanModel.Remove(modelRow, columnIndex);
                                }
                            }
                        }
                        if (!styleCleared)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                // The data style is cleared at the row level and then at every
                                // data column of the row.
                                this.styleModel.SetDirectInfo(modelRow, -1, null);
                                for (int columnIndex = 0; columnIndex < this.dataModel.ColumnCount; columnIndex++)
                                {
                                    this.styleModel.SetDirectInfo(modelRow, columnIndex, null);
                                }
                            }
                        }
                        if (!spanCleared)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                // Every data column is visited for each row: 50 rows and 20
                                // columns make 1000 Remove calls.
                                for (int columnIndex = 0; columnIndex < this.dataModel.ColumnCount; columnIndex++)
                                {
                                    this.spanModel.Remove(modelRow, columnIndex);
                                }
                            }
                        }
                        // Here the container is tested for null as well as the flag.
                        if (!sparklinesCleared && this.sparklineContainer != null)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int columnIndex = 0; columnIndex < this.dataModel.ColumnCount; columnIndex++)
                                {
                                    this.sparklineContainer.RemoveSparkline(modelRow, columnIndex);
                                }
                            }
                        }
                    }
                }

                // The whole sheet was cleared, so the sheet-level default style, alternating-row
                // styles, corner, filter styles and extra spans are reset as well.
                if (row == -1 && column == -1)
                {
                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        // Row -1 together with column -1 addresses the sheet-wide default style.
                        this.styleModel.SetDirectInfo(-1, -1, null);
                        // Resets the sheet to two alternating row styles and clears both, so no
                        // earlier alternate styling remains.
                        this.styleModel.AltRowCount = 2;
                        this.styleModel.SetDirectAltRowInfo(0, null);
                        this.styleModel.SetDirectAltRowInfo(1, null);
                    }

                    // Corner content is cleared only on a whole-sheet clear; it takes a ranged
                    // call when the model has the interface and a per-cell loop otherwise.
                    if (copyOptions == ClipboardCopyOptions.All)
                    {
                        if (this.cornerModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            (this.cornerModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                        }
                        else
                        {
                            // The per-cell corner loop covers cornerModel.RowCount by
                            // cornerModel.ColumnCount cells and removes the note, tag, expression
                            // and value of each.
                            for (int rowIndex = 0; rowIndex < this.cornerModel.RowCount; rowIndex++)
                            {
                                for (int columnIndex = 0; columnIndex < this.cornerModel.ColumnCount; columnIndex++)
                                {
                                    this.cornerModel.SetNote(rowIndex, columnIndex, null);
                                    this.cornerModel.SetTag(rowIndex, columnIndex, null);
                                    if (this.cornerModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                    {
                                        (this.cornerModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, columnIndex, null);
                                    }
                                    this.cornerModel.SetValue(rowIndex, columnIndex, null);
                                }
                            }
                        }
                    }
                    else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                    {
                        if (this.cornerModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                        {
                            (this.cornerModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(-1, -1, -1, -1);
                        }
                        else
                        {
                            // Without IClearDataSupport, each corner cell has only its value set
                            // to null; notes, tags and expressions stay.
                            for (int rowIndex = 0; rowIndex < this.cornerModel.RowCount; rowIndex++)
                            {
                                for (int columnIndex = 0; columnIndex < this.cornerModel.ColumnCount; columnIndex++)
                                {
                                    this.cornerModel.SetValue(rowIndex, columnIndex, null);
                                }
                            }
                        }
                    }
                    else if (copyOptions == ClipboardCopyOptions.Formulas && this.cornerModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                    {
                        // IExpressionSupport on the outer test decides whether anything happens
                        // for Formulas; IClearFormulasSupport then picks the single call over the
                        // loop.
                        if (this.cornerModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                        {
                            (this.cornerModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int rowIndex = 0; rowIndex < this.cornerModel.RowCount; rowIndex++)
                            {
                                for (int columnIndex = 0; columnIndex < this.cornerModel.ColumnCount; columnIndex++)
                                {
                                    (this.cornerModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(rowIndex, columnIndex, null);
                                }
                            }
                        }
                    }
                    else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                    {
                        // Corner visibility uses the corner axis models' own GetSize, with no skin
                        // default.
                        for (int rowIndex = 0; rowIndex < this.cornerModel.RowCount; rowIndex++)
                        {
                            // The corner is cleared cell by cell, and only where both its row and
                            // column are visible and have a nonzero size.
                            if (this.SheetCornerRowAxisModel.GetVisible(rowIndex) && this.SheetCornerRowAxisModel.GetSize(rowIndex) != 0)
                            {
                                for (int columnIndex = 0; columnIndex < this.cornerModel.ColumnCount; columnIndex++)
                                {
                                    if (this.SheetCornerColumnAxisModel.GetVisible(columnIndex) && this.SheetCornerColumnAxisModel.GetSize(columnIndex) != 0)
                                    {
                                        this.cornerModel.SetValue(rowIndex, columnIndex, null);
                                    }
                                }
                            }
                        }
                    }

                    // Filter styles and the extra spans follow the same formatting condition as
                    // every other style clear.
                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        if (this.FilterStyleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            (this.FilterStyleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                        }
                        else
                        {
                            // Without IRangeSupport, the filter style model is reset like the
                            // sheet style: the default style, two cleared alternating rows, then
                            // column-level, row-level and cell styles.
                            this.FilterStyleModel.SetDirectInfo(-1, -1, null);
                            this.FilterStyleModel.AltRowCount = 2;
                            this.FilterStyleModel.SetDirectAltRowInfo(0, null);
                            this.FilterStyleModel.SetDirectAltRowInfo(1, null);
                            // The bounds of the filter style clear come from the corner model's
                            // row and column counts.
                            for (int columnIndex = 0; columnIndex < this.cornerModel.ColumnCount; columnIndex++)
                            {
                                // Column-level filter styles are cleared at row -1 for every
                                // corner column.
                                this.FilterStyleModel.SetDirectInfo(-1, columnIndex, null);
                            }
                            for (int rowIndex = 0; rowIndex < this.cornerModel.RowCount; rowIndex++)
                            {
                                // Each corner row then loses its row-level style at column -1 and
                                // every cell style in that row.
                                this.FilterStyleModel.SetDirectInfo(rowIndex, -1, null);
                                for (int columnIndex = 0; columnIndex < this.cornerModel.ColumnCount; columnIndex++)
                                {
                                    this.FilterStyleModel.SetDirectInfo(rowIndex, columnIndex, null);
                                }
                            }
                        }
                        // extraSpanModelD is cleared in one call when it has IRangeSupport,
                        // otherwise span by span over the corner model's bounds.
                        if (this.extraSpanModelD is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            (this.extraSpanModelD as FarPoint.Win.Spread.Model.IRangeSupport).Clear(-1, -1, -1, -1);
                        }
                        else
                        {
                            for (int rowIndex = 0; rowIndex < this.cornerModel.RowCount; rowIndex++)
                            {
                                for (int columnIndex = 0; columnIndex < this.cornerModel.ColumnCount; columnIndex++)
                                {
                                    this.extraSpanModelD.Remove(rowIndex, columnIndex);
                                }
                            }
                        }
                    }

                    if (!considerFilter)
                    {
                        // With -1 counts the bounds are 0, 0, RowCount and ColumnCount. This step
                        // does not return, so control goes on to the final restore.
                        this.DrawingContainer.m_ae(startRow, startColumn, endRow, endColumn);
                    }
                }

                // Branch for a concrete block of rows and columns. Row and column headers are not
                // touched here.
                if (row != -1 && column != -1)
                {
                    // The ranged fast path is used only when neither the row nor the column layout
                    // property p_f is set.
                    if (this.rowLayout.p_f == 0 && this.columnLayout.p_f == 0)
                    {
                        // The caller's view range is passed unmapped here; the per-cell pass
                        // further down maps each cell instead.
                        if (hasManipulation)
                        {
                            worksheetCleared = this.ClearRangeInternal(wsdd, row, column, rowCount, columnCount, manipulationOptions, removesData);
                            if (!worksheetCleared)
                            {
                                return;
                            }
                            if (isWorksheetModel)
                            {
                                dataCleared = true;
                            }
                        }
                        // For a worksheet data model the first matching branch still wins but does
                        // nothing, so dataCleared then comes only from ClearRangeInternal.
                        if (copyOptions == ClipboardCopyOptions.All && this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, column, rowCount, columnCount);
                                dataCleared = true;
                            }
                        }
                        else if ((copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString) && this.dataModel is FarPoint.Win.Spread.Model.IClearDataSupport)
                        {
                            if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearDataSupport).ClearData(row, column, rowCount, columnCount);
                                dataCleared = true;
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IClearFormulasSupport)
                        {
                            if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                            {
                                (this.dataModel as FarPoint.Win.Spread.Model.IClearFormulasSupport).ClearFormulas(row, column, rowCount, columnCount);
                                dataCleared = true;
                            }
                        }

                        if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                        {
                            if (this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                if (!(this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel))
                                {
                                    (this.styleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, column, rowCount, columnCount);
                                }
                                styleCleared = true;
                            }
                            if (this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                            {
                                (this.spanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, column, rowCount, columnCount);
                                spanCleared = true;
                            }
                            if (this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport && !sparklinesCleared)
                            {
                                (this.sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport).Clear(row, column, rowCount, columnCount);
                                sparklinesCleared = true;
                            }
                        }
                    }
                    // Returns once the data and, unless the filter is respected, the style, spans
                    // and sparklines have been cleared by ranged calls.
                    if (dataCleared && (considerFilter || (styleCleared && sparklinesCleared && spanCleared)))
                    {
                        // row is a concrete start here, so RegroupSortedRange gets the real row
                        // bounds, for example startRow 4 and endRow 7 for row 4 and rowCount 3.
                        if (restoreGrouping && rowGroupSupport2 != null)
                        {
                            rowGroupSupport2.SuspendGrouping = oldSuspendGrouping;
                            if (!oldSuspendGrouping)
                            {
                                this.RegroupSortedRange(rowGroupSupport2, startColumn, endColumn, row, startRow, endRow);
                            }
                        }
                        return;
                    }
                    // Fallback: each cell is cleared one at a time through its model row and model
                    // column. This keeps the result correct when view order differs from model
                    // order.
                    if (!worksheetCleared && hasManipulation)
                    {
                        for (int viewRow = startRow; viewRow < endRow; viewRow++)
                        {
                            int modelRow = this.GetModelRowFromViewRow(viewRow);
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                // Each cell is its own 1 by 1 range: a block of 2 rows and 3
                                // columns makes six calls, and the first refused cell returns at
                                // once.
                                worksheetCleared = this.ClearRangeInternal(wsdd, modelRow, modelColumn, 1, 1, manipulationOptions, removesData);
                                if (!worksheetCleared)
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
                    if (!(this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel))
                    {
                        if (!dataCleared && copyOptions == ClipboardCopyOptions.All && this.dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.dataModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, modelColumn, 1, 1);
                                }
                            }
                        }
                        else if ((!dataCleared && copyOptions == ClipboardCopyOptions.Values) || copyOptions == ClipboardCopyOptions.AsString)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    this.dataModel.SetValue(modelRow, modelColumn, null);
                                }
                            }
                            dataCleared = true;
                        }
                        else if (!dataCleared && copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            // Formulas in the block are removed per mapped cell, with no group-row
                            // test.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, modelColumn, null);
                                }
                            }
                            dataCleared = true;
                        }
                    }

                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        if (this.styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel)
                        {
                            styleCleared = true;
                        }
                        else if (!styleCleared && this.styleModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            // The style model is cleared one mapped cell at a time with
                            // IRangeSupport ranges of 1 by 1.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.styleModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, modelColumn, 1, 1);
                                }
                            }
                            styleCleared = true;
                        }
                        if (!spanCleared && this.spanModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.spanModel as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, modelColumn, 1, 1);
                                }
                            }
                            spanCleared = true;
                        }
                        if (!sparklinesCleared && this.sparklineContainer is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.sparklineContainer as FarPoint.Win.Spread.Model.IRangeSupport).Clear(modelRow, modelColumn, 1, 1);
                                }
                            }
                            sparklinesCleared = true;
                        }
                    }
                    // Same early-exit test, now after the per-cell ranged passes.
                    if (dataCleared && (considerFilter || (styleCleared && sparklinesCleared && spanCleared)))
                    {
                        // As before, grouping is written back before the regroup, and the concrete
                        // row range is passed on.
                        if (restoreGrouping && rowGroupSupport2 != null)
                        {
                            rowGroupSupport2.SuspendGrouping = oldSuspendGrouping;
                            if (!oldSuspendGrouping)
                            {
                                this.RegroupSortedRange(rowGroupSupport2, startColumn, endColumn, row, startRow, endRow);
                            }
                        }
                        return;
                    }

                    // Cell-level data fallback for the block, used when no ranged call set
                    // dataCleared.
                    if (!dataCleared)
                    {
                        if (copyOptions == ClipboardCopyOptions.All)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                clearRow = true;
                                if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(modelRow) || rowGroupFooterSupport.IsGroup(modelRow)))
                                {
                                    clearRow = false;
                                }
                                if (clearRow)
                                {
                                    for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                        // Only the block's own mapped columns are visited for each
                                        // row, so cells outside the block keep their content.
                                        this.dataModel.SetNote(modelRow, modelColumn, null);
                                        this.dataModel.SetTag(modelRow, modelColumn, null);
                                        if (this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                                        {
                                            (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, modelColumn, null);
                                        }
                                        this.dataModel.SetValue(modelRow, modelColumn, null);
                                    }
                                    // One refresh per cleared row, after all its block columns.
                                    this.RefreshGroupRow(modelRow);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Values || copyOptions == ClipboardCopyOptions.AsString)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                clearRow = true;
                                if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(modelRow) || rowGroupFooterSupport.IsGroup(modelRow)))
                                {
                                    clearRow = false;
                                }
                                if (clearRow)
                                {
                                    for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                    {
                                        int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                        this.dataModel.SetValue(modelRow, modelColumn, null);
                                    }
                                    this.RefreshGroupRow(modelRow);
                                }
                            }
                        }
                        else if (copyOptions == ClipboardCopyOptions.Formulas && this.dataModel is FarPoint.Win.Spread.Model.IExpressionSupport)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    (this.dataModel as FarPoint.Win.Spread.Model.IExpressionSupport).SetExpression(modelRow, modelColumn, null);
                                }
                            }
                            // Formula-only clearing leaves grouping suspended, as in the other
                            // branches, and does not set dataCleared.
                            restoreGrouping = false;
                        }
                        else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden)
                        {
                            // Only visible, nonzero-width columns inside the block are listed,
                            // while the whole-row branch lists every data column.
                            List<int> list = new List<int>();
                            for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                            {
                                if (this.GetColumnVisible(viewColumn) && this.GetColumnWidth(viewColumn) != 0)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    list.Add(modelColumn);
                                }
                            }
                            // Rows are tested on the view row for visibility and height before
                            // mapping, the same test the whole-row branch uses.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                if (this.GetRowVisible(viewRow) && this.GetRowHeight(viewRow) != 0)
                                {
                                    int modelRow = this.GetModelRowFromViewRow(viewRow);
                                    clearRow = true;
                                    if (rowGroupFooterSupport != null && (rowGroupFooterSupport.IsGroupFooter(modelRow) || rowGroupFooterSupport.IsGroup(modelRow)))
                                    {
                                        clearRow = false;
                                    }
                                    if (clearRow)
                                    {
                                        if (isWorksheetModel)
                                        {
                                            foreach (int listedColumn in list)
                                            {
                                                // A worksheet model clears through ClearValue, and
                                                // no row-level or column-level expression is removed
                                                // in this branch.
                                                wsdd.ClearValue(modelRow, listedColumn);
                                            }
                                        }
                                        else
                                        {
                                            foreach (int listedColumn in list)
                                            {
                                                this.dataModel.SetValue(modelRow, listedColumn, null);
                                            }
                                        }
                                        this.RefreshGroupRow(modelRow);
                                    }
                                }
                            }
                        }
                    }

                    if ((!considerFilter && copyOptions == ClipboardCopyOptions.All) || copyOptions == ClipboardCopyOptions.Formatting)
                    {
                        if (!styleCleared)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    // Only the cell styles inside the block are cleared; no
                                    // row-level or column-level style is touched here.
                                    this.styleModel.SetDirectInfo(modelRow, modelColumn, null);
                                }
                            }
                        }
                        if (!spanCleared)
                        {
                            // Spans are removed cell by cell, inside the block only.
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    this.spanModel.Remove(modelRow, modelColumn);
                                }
                            }
                        }
                        // As in the other branches, sparklinesCleared is false only when a
                        // sparkline container exists.
                        if (!sparklinesCleared)
                        {
                            for (int viewRow = startRow; viewRow < endRow; viewRow++)
                            {
                                int modelRow = this.GetModelRowFromViewRow(viewRow);
                                for (int viewColumn = startColumn; viewColumn < endColumn; viewColumn++)
                                {
                                    int modelColumn = this.GetModelColumnFromViewColumn(viewColumn);
                                    this.sparklineContainer.RemoveSparkline(modelRow, modelColumn);
                                }
                            }
                        }
                    }
                }

                // Grouping is restored to its previous state. If it was not suspended before this
                // call, the affected sorted range is regrouped using the view bounds. The early exits
                // above do the same; a refused worksheet clear and formula-only clears skip it.
                if (restoreGrouping && rowGroupSupport2 != null)
                {
                    // row may still be -1 here after a whole-column or whole-sheet clear, and it
                    // is passed as it is.
                    rowGroupSupport2.SuspendGrouping = oldSuspendGrouping;
                    if (!oldSuspendGrouping)
                    {
                        this.RegroupSortedRange(rowGroupSupport2, startColumn, endColumn, row, startRow, endRow);
                    }
                }
            }
            finally
            {
                // Closes the batch opened before the try. This runs on every return path and on
                // exceptions.
                IWorkbookSet.TerminateBatching();
            }
        }
    }
}
