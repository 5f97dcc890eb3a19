/*
 * Exchanges two equal-sized blocks of a sheet: whole columns, whole rows, or a cell rectangle,
 * with view indices where -1 marks an entire row or column. SwapRange first checks the indices and
 * trims the counts. It then tries bulk swaps on the worksheet objects and on each model that
 * supports range swapping, and records a flag for each part it finishes. Where a layout mapping
 * exists or a model lacks range support, it falls back to swapping one view position at a time. As
 * a last resort it exchanges notes, tags, expressions, values, styles, spans and axis settings by
 * hand. Grouping is suspended during the manual data swaps, and the drawing container and the
 * cached axis data are swapped as well.
 */
using System;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    partial class SheetView
    {
        /// <summary>
        /// fromRow/fromColumn and toRow/toColumn are view indices of the two top-left corners, and
        /// rowCount/columnCount give the block size. A -1 row selects entire columns and a -1
        /// column selects entire rows. dataOnly limits the work to data (values, notes, tags,
        /// expressions). Styles, spans, filter settings, axis settings, sparklines and drawing
        /// updates are skipped. Indices outside -1 up to the model's counts make the method return
        /// without doing anything. Unsupported combinations throw InvalidOperationException.
        /// </summary>
        public void SwapRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            // Three manipulation option sets are built by casting integers to ManipulationOptions.
            // dataOnlyOptions is used when dataOnly is true. allOptions is used otherwise.
            // nonDataOptions is used for a GroupDataModel, and also for the worksheet retry after
            // the data manager's own swap fails. These values are passed unchanged to the
            // worksheet swap calls.
            const GrapeCity.Spreadsheet.ManipulationOptions dataOnlyOptions = (GrapeCity.Spreadsheet.ManipulationOptions)3;
            const GrapeCity.Spreadsheet.ManipulationOptions allOptions = (GrapeCity.Spreadsheet.ManipulationOptions)2047;
            const GrapeCity.Spreadsheet.ManipulationOptions nonDataOptions = (GrapeCity.Spreadsheet.ManipulationOptions)240;

            // Each flag records that one part of the sheet has already been swapped by a bulk
            // call. The later per-index and manual passes test these flags and skip any part that
            // is marked done. dataSwapped, styleSwapped and spanSwapped are shared by all three
            // branches. The header, footer and axis flags belong to the row or column branch that
            // sets them.
            bool dataSwapped = false;
            bool swapped = false;
            bool columnHeaderSwapped = false;
            bool rowHeaderSwapped = false;
            bool columnHeaderStyleSwapped = false;
            bool columnHeaderSpanSwapped = false;
            bool columnFooterSwapped = false;
            bool columnFooterStyleSwapped = false;
            bool columnFooterSpanSwapped = false;
            bool columnAxisSwapped = false;
            bool rowHeaderStyleSwapped = false;
            bool rowHeaderSpanSwapped = false;
            bool rowAxisSwapped = false;
            bool styleSwapped = false;
            bool spanSwapped = false;
            bool sparklinesSwapped = false;
            bool axisSwapped = false;
            // The model* variables hold model indices and the view* variables hold view indices.
            // Every per-index pass walks view positions and converts each one through
            // GetModelRowFromViewRow or GetModelColumnFromViewColumn before touching a model. This
            // keeps the swap correct when the display order differs from storage order.
            int modelRow, otherModelRow, modelColumn, otherModelColumn;
            int viewRow, otherViewRow, viewColumn, otherViewColumn;
            // The Start values give the first view index visited in each range, Stop is the index
            // just past the last one visited, and Step is +1 or -1. They are set once per branch
            // and reused by every later pass, so all passes visit the pairs in the same order.
            int fromRowStart, toRowStart, rowStop, rowStep;
            int fromColumnStart, toColumnStart, columnStop, columnStep;
            CellRange span, otherSpan;
            IEditor editor;
            // These two StyleInfo objects are reused as scratch buffers. The editor checks fill
            // info with a composite style. The style exchanges read both cells' direct styles into
            // info and otherInfo before writing either one back.
            StyleInfo info = new StyleInfo();
            StyleInfo otherInfo = new StyleInfo();

            // Both corners must lie between -1 and the data model's RowCount or ColumnCount minus
            // one. When this test fails, the method returns silently: no exception is thrown and
            // the drawing container is not touched.
            if ((-1 <= fromRow) && (fromRow < dataModel.RowCount) && (-1 <= fromColumn) && (fromColumn < dataModel.ColumnCount) && (-1 <= toRow) && (toRow < dataModel.RowCount) && (-1 <= toColumn) && (toColumn < dataModel.ColumnCount))
            {
                // The drawing container is asked to swap its range before any other checks, so it
                // runs even when the two corners match. Later, unless dataOnly is set, a second
                // call passes true as an extra argument.
                DrawingContainer.SwapRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                // Swapping a range with itself leaves everything unchanged, so the method returns
                // here. Only the drawing-container call above has run by this point.
                if ((fromRow == toRow) && (fromColumn == toColumn))
                    return;
                // Three request shapes are rejected with localized InvalidOperationException
                // messages: both from indices at -1 (the whole sheet); whole columns swapped onto
                // a partial column (fromRow -1 but toRow set); and whole rows swapped onto a
                // partial row (fromColumn -1 but toColumn set).
                if ((fromRow == -1) && (fromColumn == -1))
                    throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.SheetSwapAttemptDetected"));
                else if ((fromRow == -1) && (toRow != -1))
                    throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.EntireColumnOverPartialColumnSwapAttemptDetected"));
                else if ((fromColumn == -1) && (toColumn != -1))
                    throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.EntireRowOverPartialRowSwapAttemptDetected"));
                // When either block would run past the last row, rowCount is cut to the smaller
                // space left below either start. Example: RowCount 100, fromRow 10, toRow 95,
                // rowCount 10. Since 95 + 10 > 100, rowCount becomes Min(90, 5) = 5. Whole-column
                // requests (fromRow -1) keep their rowCount unchanged.
                if (fromRow != -1)
                {
                    if ((fromRow + rowCount > dataModel.RowCount) || (toRow + rowCount > dataModel.RowCount))
                        rowCount = Math.Min(dataModel.RowCount - fromRow, dataModel.RowCount - toRow);
                }
                // The same trimming is applied to columns. Example: ColumnCount 20, fromColumn 2,
                // toColumn 18, columnCount 4. Since 18 + 4 > 20, columnCount becomes Min(18, 2) =
                // 2. When fromColumn is -1, meaning whole rows, columnCount is left as given.
                if (fromColumn != -1)
                {
                    if ((fromColumn + columnCount > dataModel.ColumnCount) || (toColumn + columnCount > dataModel.ColumnCount))
                        columnCount = Math.Min(dataModel.ColumnCount - fromColumn, dataModel.ColumnCount - toColumn);
                }

                object tag, value, otherValue;
                Expression expression;
                string note;
                MergePolicy mergePolicy;
                int size;
                bool flag;
                SortIndicator sortIndicator;
                // ops is the option set passed to the data manager and worksheet swaps. A
                // GroupDataModel that is not in data-only mode gets nonDataOptions instead of
                // allOptions.
                GrapeCity.Spreadsheet.ManipulationOptions ops = dataOnly ? dataOnlyOptions : allOptions;
                if (!dataOnly && dataModel is GroupDataModel)
                {
                    ops = nonDataOptions;
                }
                // When the data model is a WorksheetDataModel, the swap goes through its
                // SwapInternal. The direct IRangeSupport swap of dataModel is then skipped, and
                // sparklines are treated as already swapped.
                var dataManager = dataModel as WorksheetDataModel;

                var isDataManager = dataManager != null;
                // result holds the ActionResult of the most recent worksheet Swap call. Its
                // explicit bool conversion sets swapped. If no worksheet call was made, it keeps
                // its default value when it reaches ThrowIfFailed.
                GrapeCity.Spreadsheet.ActionResult<object> result = default(GrapeCity.Spreadsheet.ActionResult<object>);
                // Entire-column branch. The worksheet, column-header and column-footer sheet swaps
                // below run before the MappedCount check, so they run whether or not a column
                // mapping exists. These calls pass the to corner first and the from corner second.
                if (fromRow == -1)
                {
                    // SwapInternal reports success through its out parameter. If it fails and
                    // dataOnly is false, the swap is retried on the worksheet with nonDataOptions.
                    // If it fails in data-only mode, swapped stays false and result keeps its
                    // default value.
                    if (isDataManager)
                    {
                        dataManager.SwapInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, ops, out swapped);
                        if (!swapped && !dataOnly)
                            swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, nonDataOptions));
                    }
                    else
                        swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, ops));

                    // The header and footer sheets are swapped only after the main swap succeeds,
                    // and the footer only after the header. The first failure leaves swapped
                    // false, and its result is the one passed to ThrowIfFailed.
                    if (swapped)
                    {
                        swapped = (bool)(result = Worksheet.ColumnHeaderWorksheet.Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, ops));
                        if (swapped)
                            swapped = (bool)(result = Worksheet.ColumnFooterWorksheet.Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, ops));
                    }

                    // ThrowIfFailed is given the result of the last failing worksheet call, so the
                    // exception reflects the step that stopped the chain.
                    if (!swapped) ActionResultThrower.ThrowIfFailed(ref result);

                    // With a column MappedCount of zero, each model that implements IRangeSupport
                    // is swapped in one call, using the view indices unchanged. The matching flag
                    // is then set. Models without IRangeSupport keep their flag false and are
                    // handled by the later passes.
                    if (columnLayout.MappedCount == 0)
                    {
                        // Header and footer cell data take part in the swap even when dataOnly is
                        // true. Their flags are checked together with dataSwapped to decide
                        // whether the per-column pass must run.
                        if (columnHeaderModel is IRangeSupport)
                        {
                            ((IRangeSupport)columnHeaderModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                            columnHeaderSwapped = true;
                        }
                        if (columnFooterDataModel is IRangeSupport)
                        {
                            ((IRangeSupport)columnFooterDataModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                            columnFooterSwapped = true;
                        }
                        if (!dataOnly)
                        {
                            if (columnHeaderStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport)columnHeaderStyleModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnHeaderStyleSwapped = true;
                            }
                            // Filter bar settings are swapped only when the data model is not a
                            // WorksheetDataModel. No flag tracks this step.
                            if (!isDataManager) FilterBar.SwapFilterParaments(fromColumn, toColumn, columnCount);
                            if (columnFooterStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport)columnFooterStyleModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnFooterStyleSwapped = true;
                            }
                            if (columnHeaderSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport)columnHeaderSpanModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnHeaderSpanSwapped = true;
                            }
                            if (columnFooterSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport)columnFooterSpanModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnFooterSpanSwapped = true;
                            }
                            // rowAxisModel2 holds the per-column axis settings in this branch. A
                            // WorksheetAxisModel is not asked to swap here, but columnAxisSwapped
                            // is still set. That flag suppresses the manual axis exchange, which
                            // is the only place axisSwapped is set, so the cached axis manager
                            // swap near the end still runs.
                            if (rowAxisModel2 is IMovable)
                            {
                                if (!(rowAxisModel2 is WorksheetAxisModel))
                                    ((IMovable)rowAxisModel2).Swap(fromColumn, toColumn, columnCount);
                                columnAxisSwapped = true;
                            }
                        }
                        // For a WorksheetDataModel the data was already swapped by SwapInternal,
                        // so the range swap is skipped but dataSwapped is still set. Any other
                        // IRangeSupport data model is swapped here.
                        if (dataModel is IRangeSupport)
                        {
                            if (!isDataManager)
                                ((IRangeSupport)dataModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                            dataSwapped = true;
                        }
                        if (!dataOnly)
                        {
                            // A WorksheetStyleModel is skipped the same way as the worksheet axis
                            // model, and styleSwapped is still set. As a result, no per-column or
                            // manual style swap follows for it.
                            if (styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                    ((IRangeSupport)styleModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                styleSwapped = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport)spanModel).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                spanSwapped = true;
                            }
                            // For a worksheet data model, sparklinesSwapped is set without a call.
                            // Because every later sparkline swap checks this flag, sparklines are
                            // only ever swapped here, through the container's range swap.
                            if (isDataManager) sparklinesSwapped = true;
                            else if (sparklineContainer is IRangeSupport && !sparklinesSwapped)
                            {
                                ((IRangeSupport)sparklineContainer).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                sparklinesSwapped = true;
                            }
                        }
                    }
                    // The per-column pass runs if header data, footer data or cell data is still
                    // unswapped. When dataOnly is false, it also runs if any style, span or axis
                    // flag is still false. A non-zero MappedCount leaves all flags false, so this
                    // pass always runs in that case.
                    if (!(columnHeaderSwapped && dataSwapped && columnFooterSwapped) || (!dataOnly && !(columnHeaderStyleSwapped && columnHeaderSpanSwapped && columnFooterStyleSwapped && columnFooterSpanSwapped && columnAxisSwapped && styleSwapped && spanSwapped)))
                    {
                        // When the source lies left of the target, pairs are visited from the
                        // right end backwards; otherwise from the left end forwards. Example:
                        // fromColumn 2, toColumn 4, count 3 gives the pairs (4,6), (3,5), (2,4)
                        // with stop 1. fromColumn 5, toColumn 1, count 2 gives (5,1), (6,2) with
                        // stop 7. The order matters when the ranges overlap.
                        if (fromColumn < toColumn)
                        {
                            fromColumnStart = fromColumn + columnCount - 1;
                            toColumnStart = toColumn + columnCount - 1;
                            columnStop = fromColumn - 1;
                            columnStep = -1;
                        }
                        else
                        {
                            fromColumnStart = fromColumn;
                            toColumnStart = toColumn;
                            columnStop = fromColumn + columnCount;
                            columnStep = 1;
                        }
                        viewColumn = fromColumnStart;
                        otherViewColumn = toColumnStart;
                        // viewColumn and otherViewColumn advance together, so otherViewColumn
                        // always equals viewColumn + (toColumn - fromColumn). The loop ends when
                        // viewColumn reaches columnStop.
                        while (viewColumn != columnStop)
                        {
                            // Each view column is converted to its model column. The single-column
                            // swaps below then act on storage positions, which may differ from the
                            // display order when a column mapping exists.
                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                            // The worksheet and its header and footer sheets are swapped one
                            // column at a time, with count 1 and rows -1. The same fallback
                            // applies here: if SwapInternal fails outside data-only mode, the
                            // worksheet is retried with nonDataOptions.
                            if (isDataManager)
                            {
                                dataManager.SwapInternal(-1, modelColumn, -1, otherModelColumn, -1, 1, ops, out swapped);
                                if (!swapped && !dataOnly)
                                    swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1, nonDataOptions));
                            }
                            else
                            {
                                swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1, ops));
                            }
                            if (swapped)
                            {
                                swapped = (bool)(result = Worksheet.ColumnHeaderWorksheet.Swap(-1, modelColumn, -1, otherModelColumn, -1, 1, ops));
                                if (swapped)
                                    swapped = (bool)(result = Worksheet.ColumnFooterWorksheet.Swap(-1, modelColumn, -1, otherModelColumn, -1, 1, ops));
                            }

                            if (!swapped) ActionResultThrower.ThrowIfFailed(ref result);

                            // Each model that supports range swapping is swapped for this single
                            // pair of model columns. These calls are not gated by the flags,
                            // except for sparklines. The data model is skipped for a
                            // WorksheetDataModel, and the axis and style models are skipped for
                            // their worksheet types.
                            if (columnHeaderModel is IRangeSupport)
                                ((IRangeSupport)columnHeaderModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                            if (columnFooterDataModel is IRangeSupport)
                                ((IRangeSupport)columnFooterDataModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                            if (dataModel is IRangeSupport && !isDataManager)
                                ((IRangeSupport)dataModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                            if (!dataOnly)
                            {
                                if (columnHeaderStyleModel is IRangeSupport)
                                    ((IRangeSupport)columnHeaderStyleModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                                if (!isDataManager)
                                    FilterBar.SwapFilterParaments(modelColumn, otherModelColumn, 1);
                                if (columnFooterStyleModel is IRangeSupport)
                                    ((IRangeSupport)columnFooterStyleModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                                if (columnHeaderSpanModel is IRangeSupport)
                                    ((IRangeSupport)columnHeaderSpanModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                                if (columnFooterSpanModel is IRangeSupport)
                                    ((IRangeSupport)columnFooterSpanModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                                if (rowAxisModel2 is IMovable && !(rowAxisModel2 is WorksheetAxisModel))
                                    ((IMovable)rowAxisModel2).Swap(modelColumn, otherModelColumn, 1);
                                if (styleModel is IRangeSupport && !(styleModel is WorksheetStyleModel))
                                    ((IRangeSupport)styleModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                                if (spanModel is IRangeSupport)
                                    ((IRangeSupport)spanModel).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                                if (!isDataManager && sparklineContainer is IRangeSupport && !sparklinesSwapped)
                                    ((IRangeSupport)sparklineContainer).Swap(-1, modelColumn, -1, otherModelColumn, -1, 1);
                            }
                            viewColumn += columnStep;
                            otherViewColumn += columnStep;
                        }
                        // After the per-column pass, each flag is set to whether its model
                        // implements IRangeSupport or IMovable. A flag that is still false means
                        // that model could not be swapped by a range call and needs the manual
                        // exchange below.
                        columnHeaderSwapped = columnHeaderModel is IRangeSupport;
                        columnFooterSwapped = columnFooterDataModel is IRangeSupport;
                        dataSwapped = dataModel is IRangeSupport;
                        if (!dataOnly)
                        {
                            columnHeaderStyleSwapped = columnHeaderStyleModel is IRangeSupport;
                            columnFooterStyleSwapped = columnFooterStyleModel is IRangeSupport;
                            columnHeaderSpanSwapped = columnHeaderSpanModel is IRangeSupport;
                            columnFooterSpanSwapped = columnFooterSpanModel is IRangeSupport;
                            columnAxisSwapped = rowAxisModel2 is IMovable;
                            styleSwapped = styleModel is IRangeSupport;
                            spanSwapped = spanModel is IRangeSupport;
                        }
                        // The manual passes run only for models whose flag is still false, that
                        // is, models without range support. Each pass copies state between the two
                        // model columns with paired get and set calls.
                        if (!(columnHeaderSwapped && dataSwapped && columnFooterSwapped) || (!dataOnly && !(columnHeaderStyleSwapped && columnHeaderSpanSwapped && columnFooterStyleSwapped && columnFooterSpanSwapped && columnAxisSwapped && styleSwapped && spanSwapped)))
                        {
                            if (!columnHeaderSwapped)
                            {
                                viewColumn = fromColumnStart;
                                otherViewColumn = toColumnStart;
                                while (viewColumn != columnStop)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                    // Index -1 addresses the expression stored for the whole
                                    // column. It is exchanged before the per-cell expressions of
                                    // the header rows.
                                    if (columnHeaderModel is IExpressionSupport)
                                    {
                                        expression = ((IExpressionSupport)columnHeaderModel).GetExpression(-1, otherModelColumn);
                                        ((IExpressionSupport)columnHeaderModel).SetExpression(-1, otherModelColumn, ((IExpressionSupport)columnHeaderModel).GetExpression(-1, modelColumn));
                                        ((IExpressionSupport)columnHeaderModel).SetExpression(-1, modelColumn, expression);
                                    }
                                    // Every header row of the two columns is processed. Notes,
                                    // tags and expressions are each swapped in three steps: save
                                    // the target's item, copy the source's item into the target,
                                    // then write the saved item to the source.
                                    for (int row = 0; row < columnHeaderModel.RowCount; row++)
                                    {
                                        note = columnHeaderModel.GetNote(row, otherModelColumn);
                                        columnHeaderModel.SetNote(row, otherModelColumn, columnHeaderModel.GetNote(row, modelColumn));
                                        columnHeaderModel.SetNote(row, modelColumn, note);
                                        tag = columnHeaderModel.GetTag(row, otherModelColumn);
                                        columnHeaderModel.SetTag(row, otherModelColumn, columnHeaderModel.GetTag(row, modelColumn));
                                        columnHeaderModel.SetTag(row, modelColumn, tag);
                                        if (columnHeaderModel is IExpressionSupport)
                                        {
                                            expression = ((IExpressionSupport)columnHeaderModel).GetExpression(row, otherModelColumn);
                                            ((IExpressionSupport)columnHeaderModel).SetExpression(row, otherModelColumn, ((IExpressionSupport)columnHeaderModel).GetExpression(row, modelColumn));
                                            ((IExpressionSupport)columnHeaderModel).SetExpression(row, modelColumn, expression);
                                        }
                                        // Both values are read before either write, so the second
                                        // write uses the target's original value. If the editor
                                        // rejects a value, the write is skipped and that cell
                                        // keeps its old content. For example, when the first write
                                        // is skipped, both cells end up holding otherValue.
                                        value = columnHeaderModel.GetValue(row, modelColumn);
                                        otherValue = columnHeaderModel.GetValue(row, otherModelColumn);
                                        // The header's editor is taken from the composite style at
                                        // the destination cell, so a value is written only where
                                        // that editor accepts it. Only the header style is
                                        // consulted for the editor check. The alternating-row
                                        // index is the header row modulo AltRowCount.
                                        columnHeaderStyleModel.GetCompositeInfo(row, otherModelColumn, row % columnHeaderStyleModel.AltRowCount, info);
                                        editor = info.Editor;
                                        if (editor == null || editor.IsValid(value))
                                        {
                                            // Any exception from SetValue is caught and ignored.
                                            // The swap then continues with the next cell, and the
                                            // cell that failed keeps its previous value.
                                            try
                                            {
                                                columnHeaderModel.SetValue(row, otherModelColumn, value);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        columnHeaderStyleModel.GetCompositeInfo(row, modelColumn, row % columnHeaderStyleModel.AltRowCount, info);
                                        editor = info.Editor;
                                        if (editor == null || editor.IsValid(otherValue))
                                        {
                                            try
                                            {
                                                columnHeaderModel.SetValue(row, modelColumn, otherValue);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    viewColumn += columnStep;
                                    otherViewColumn += columnStep;
                                }
                            }
                            // The footer pass matches the header pass: it exchanges the
                            // column-level expression, then notes, tags, expressions and
                            // editor-checked values for each footer row. The editor comes from the
                            // composite footer style at the destination cell.
                            if (!columnFooterSwapped)
                            {
                                viewColumn = fromColumnStart;
                                otherViewColumn = toColumnStart;
                                while (viewColumn != columnStop)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                    otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                    if (columnFooterDataModel is IExpressionSupport)
                                    {
                                        expression = ((IExpressionSupport)columnFooterDataModel).GetExpression(-1, otherModelColumn);
                                        ((IExpressionSupport)columnFooterDataModel).SetExpression(-1, otherModelColumn, ((IExpressionSupport)columnFooterDataModel).GetExpression(-1, modelColumn));
                                        ((IExpressionSupport)columnFooterDataModel).SetExpression(-1, modelColumn, expression);
                                    }
                                    for (int row = 0; row < columnFooterDataModel.RowCount; row++)
                                    {
                                        note = columnFooterDataModel.GetNote(row, otherModelColumn);
                                        columnFooterDataModel.SetNote(row, otherModelColumn, columnFooterDataModel.GetNote(row, modelColumn));
                                        columnFooterDataModel.SetNote(row, modelColumn, note);
                                        tag = columnFooterDataModel.GetTag(row, otherModelColumn);
                                        columnFooterDataModel.SetTag(row, otherModelColumn, columnFooterDataModel.GetTag(row, modelColumn));
                                        columnFooterDataModel.SetTag(row, modelColumn, tag);
                                        if (columnFooterDataModel is IExpressionSupport)
                                        {
                                            expression = ((IExpressionSupport)columnFooterDataModel).GetExpression(row, otherModelColumn);
                                            ((IExpressionSupport)columnFooterDataModel).SetExpression(row, otherModelColumn, ((IExpressionSupport)columnFooterDataModel).GetExpression(row, modelColumn));
                                            ((IExpressionSupport)columnFooterDataModel).SetExpression(row, modelColumn, expression);
                                        }
                                        value = columnFooterDataModel.GetValue(row, modelColumn);
                                        otherValue = columnFooterDataModel.GetValue(row, otherModelColumn);
                                        // As in the header pass, the alternating-row index is the
                                        // footer row number modulo the footer style model's
                                        // AltRowCount.
                                        columnFooterStyleModel.GetCompositeInfo(row, otherModelColumn, row % columnFooterStyleModel.AltRowCount, info);
                                        editor = info.Editor;
                                        if (editor == null || editor.IsValid(value))
                                        {
                                            try
                                            {
                                                columnFooterDataModel.SetValue(row, otherModelColumn, value);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        columnFooterStyleModel.GetCompositeInfo(row, modelColumn, row % columnFooterStyleModel.AltRowCount, info);
                                        editor = info.Editor;
                                        if (editor == null || editor.IsValid(otherValue))
                                        {
                                            try
                                            {
                                                columnFooterDataModel.SetValue(row, modelColumn, otherValue);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    viewColumn += columnStep;
                                    otherViewColumn += columnStep;
                                }
                            }
                            // For a GroupDataModel, the current groupsDirty and SuspendGrouping
                            // values are saved, and grouping is suspended while the manual data
                            // and style changes are made. The finally block restores these values
                            // even when an exception escapes.
                            GroupDataModel groupDataModel = dataModel as GroupDataModel;
                            bool groupsDirty = false;
                            bool suspendGrouping = false;
                            if (groupDataModel != null)
                            {
                                groupsDirty = groupDataModel.groupsDirty;
                                suspendGrouping = groupDataModel.SuspendGrouping;
                                groupDataModel.SuspendGrouping = true;
                            }
                            try
                            {
                                // The manual data exchange walks the same view pairs. For each
                                // pair it swaps the column-level expression and then, for every
                                // data row, the notes, tags, expressions and values.
                                if (!dataSwapped)
                                {
                                    viewColumn = fromColumnStart;
                                    otherViewColumn = toColumnStart;
                                    while (viewColumn != columnStop)
                                    {
                                        modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                        otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                        if (dataModel is IExpressionSupport)
                                        {
                                            expression = ((IExpressionSupport)dataModel).GetExpression(-1, otherModelColumn);
                                            ((IExpressionSupport)dataModel).SetExpression(-1, otherModelColumn, ((IExpressionSupport)dataModel).GetExpression(-1, modelColumn));
                                            ((IExpressionSupport)dataModel).SetExpression(-1, modelColumn, expression);
                                        }
                                        for (int row = 0; row < dataModel.RowCount; row++)
                                        {
                                            note = dataModel.GetNote(row, otherModelColumn);
                                            dataModel.SetNote(row, otherModelColumn, dataModel.GetNote(row, modelColumn));
                                            dataModel.SetNote(row, modelColumn, note);
                                            tag = dataModel.GetTag(row, otherModelColumn);
                                            dataModel.SetTag(row, otherModelColumn, dataModel.GetTag(row, modelColumn));
                                            dataModel.SetTag(row, modelColumn, tag);
                                            if (dataModel is IExpressionSupport)
                                            {
                                                expression = ((IExpressionSupport)dataModel).GetExpression(row, otherModelColumn);
                                                ((IExpressionSupport)dataModel).SetExpression(row, otherModelColumn, ((IExpressionSupport)dataModel).GetExpression(row, modelColumn));
                                                ((IExpressionSupport)dataModel).SetExpression(row, modelColumn, expression);
                                            }
                                            value = dataModel.GetValue(row, modelColumn);
                                            otherValue = dataModel.GetValue(row, otherModelColumn);
                                            // Here the alternating-row index comes from the row's
                                            // view position rather than its model index.
                                            // GetViewRowFromModelRow maps the row first. For
                                            // example, model row 7 shown at view row 2 with
                                            // AltRowCount 2 gives index 0.
                                            styleModel.GetCompositeInfo(row, otherModelColumn, GetViewRowFromModelRow(row) % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(row, otherModelColumn, value);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            styleModel.GetCompositeInfo(row, modelColumn, GetViewRowFromModelRow(row) % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(otherValue))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(row, modelColumn, otherValue);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        viewColumn += columnStep;
                                        otherViewColumn += columnStep;
                                    }
                                }
                                // The style, axis and span parts are exchanged by hand only
                                // outside data-only mode, and only for parts whose flag is still
                                // false.
                                if (!dataOnly)
                                {
                                    if (!columnHeaderStyleSwapped)
                                    {
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            // Direct styles are swapped first at index -1 (the
                                            // column-level style) and then for each header cell.
                                            // Both styles are read into separate buffers before
                                            // either is written, so neither is overwritten early.
                                            columnHeaderStyleModel.GetDirectInfo(-1, modelColumn, info);
                                            columnHeaderStyleModel.GetDirectInfo(-1, otherModelColumn, otherInfo);
                                            columnHeaderStyleModel.SetDirectInfo(-1, otherModelColumn, info);
                                            columnHeaderStyleModel.SetDirectInfo(-1, modelColumn, otherInfo);
                                            for (int row = 0; row < columnHeaderModel.RowCount; row++)
                                            {
                                                columnHeaderStyleModel.GetDirectInfo(row, modelColumn, info);
                                                columnHeaderStyleModel.GetDirectInfo(row, otherModelColumn, otherInfo);
                                                columnHeaderStyleModel.SetDirectInfo(row, otherModelColumn, info);
                                                columnHeaderStyleModel.SetDirectInfo(row, modelColumn, otherInfo);
                                            }
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                    }
                                    if (!columnFooterStyleSwapped)
                                    {
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            columnFooterStyleModel.GetDirectInfo(-1, modelColumn, info);
                                            columnFooterStyleModel.GetDirectInfo(-1, otherModelColumn, otherInfo);
                                            columnFooterStyleModel.SetDirectInfo(-1, otherModelColumn, info);
                                            columnFooterStyleModel.SetDirectInfo(-1, modelColumn, otherInfo);
                                            for (int row = 0; row < columnFooterDataModel.RowCount; row++)
                                            {
                                                columnFooterStyleModel.GetDirectInfo(row, modelColumn, info);
                                                columnFooterStyleModel.GetDirectInfo(row, otherModelColumn, otherInfo);
                                                columnFooterStyleModel.SetDirectInfo(row, otherModelColumn, info);
                                                columnFooterStyleModel.SetDirectInfo(row, modelColumn, otherInfo);
                                            }
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                    }
                                    // The manual axis exchange swaps merge policy, page break,
                                    // resizable, size, sort indicator, tag and visibility between
                                    // the two model columns of rowAxisModel2. Setting axisSwapped
                                    // here stops the cached axis manager swap at the end of the
                                    // method.
                                    if (!columnAxisSwapped)
                                    {
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            mergePolicy = rowAxisModel2.GetMergePolicy(otherModelColumn);
                                            rowAxisModel2.SetMergePolicy(otherModelColumn, rowAxisModel2.GetMergePolicy(modelColumn));
                                            rowAxisModel2.SetMergePolicy(modelColumn, mergePolicy);
                                            flag = rowAxisModel2.GetPageBreak(otherModelColumn);
                                            rowAxisModel2.SetPageBreak(otherModelColumn, rowAxisModel2.GetPageBreak(modelColumn));
                                            rowAxisModel2.SetPageBreak(modelColumn, flag);
                                            flag = rowAxisModel2.GetResizable(otherModelColumn);
                                            rowAxisModel2.SetResizable(otherModelColumn, rowAxisModel2.GetResizable(modelColumn));
                                            rowAxisModel2.SetResizable(modelColumn, flag);
                                            size = rowAxisModel2.GetSize(otherModelColumn);
                                            rowAxisModel2.SetSize(otherModelColumn, rowAxisModel2.GetSize(modelColumn));
                                            rowAxisModel2.SetSize(modelColumn, size);
                                            sortIndicator = rowAxisModel2.GetSortIndicator(otherModelColumn);
                                            rowAxisModel2.SetSortIndicator(otherModelColumn, rowAxisModel2.GetSortIndicator(modelColumn));
                                            rowAxisModel2.SetSortIndicator(modelColumn, sortIndicator);
                                            tag = rowAxisModel2.GetTag(otherModelColumn);
                                            rowAxisModel2.SetTag(otherModelColumn, rowAxisModel2.GetTag(modelColumn));
                                            rowAxisModel2.SetTag(modelColumn, tag);
                                            flag = rowAxisModel2.GetVisible(otherModelColumn);
                                            rowAxisModel2.SetVisible(otherModelColumn, rowAxisModel2.GetVisible(modelColumn));
                                            rowAxisModel2.SetVisible(modelColumn, flag);
                                            axisSwapped = true;
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                    }
                                    if (!columnHeaderSpanSwapped)
                                    {
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            for (int row = 0; row < columnHeaderModel.RowCount; row++)
                                            {
                                                // A span found at either cell is removed from both
                                                // positions. It is re-added at the opposite position
                                                // only if it is anchored at the cell being examined,
                                                // and it keeps its row and column counts. Example: a
                                                // 1-by-3 span anchored at the source cell becomes a
                                                // 1-by-3 span anchored at the target cell. A span
                                                // that only covers the cell from an anchor elsewhere
                                                // is not re-added.
                                                span = columnHeaderSpanModel.Find(row, modelColumn);
                                                otherSpan = columnHeaderSpanModel.Find(row, otherModelColumn);
                                                columnHeaderSpanModel.Remove(row, otherModelColumn);
                                                columnHeaderSpanModel.Remove(row, modelColumn);
                                                if ((span != null) && (span.Row == row) && (span.Column == modelColumn))
                                                    columnHeaderSpanModel.Add(row, otherModelColumn, span.RowCount, span.ColumnCount);
                                                if ((otherSpan != null) && (otherSpan.Row == row) && (otherSpan.Column == otherModelColumn))
                                                    columnHeaderSpanModel.Add(row, modelColumn, otherSpan.RowCount, otherSpan.ColumnCount);
                                            }
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                    }
                                    if (!columnFooterSpanSwapped)
                                    {
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            for (int row = 0; row < columnFooterDataModel.RowCount; row++)
                                            {
                                                span = columnFooterSpanModel.Find(row, modelColumn);
                                                otherSpan = columnFooterSpanModel.Find(row, otherModelColumn);
                                                columnFooterSpanModel.Remove(row, otherModelColumn);
                                                columnFooterSpanModel.Remove(row, modelColumn);
                                                if ((span != null) && (span.Row == row) && (span.Column == modelColumn))
                                                    columnFooterSpanModel.Add(row, otherModelColumn, span.RowCount, span.ColumnCount);
                                                if ((otherSpan != null) && (otherSpan.Row == row) && (otherSpan.Column == otherModelColumn))
                                                    columnFooterSpanModel.Add(row, modelColumn, otherSpan.RowCount, otherSpan.ColumnCount);
                                            }
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                    }
                                    // Cell styles are swapped at index -1 for the column-level
                                    // style and then for every data row. The row count comes from
                                    // dataModel.
                                    if (!styleSwapped)
                                    {
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            styleModel.GetDirectInfo(-1, modelColumn, info);
                                            styleModel.GetDirectInfo(-1, otherModelColumn, otherInfo);
                                            styleModel.SetDirectInfo(-1, otherModelColumn, info);
                                            styleModel.SetDirectInfo(-1, modelColumn, otherInfo);
                                            for (int row = 0; row < dataModel.RowCount; row++)
                                            {
                                                styleModel.GetDirectInfo(row, modelColumn, info);
                                                styleModel.GetDirectInfo(row, otherModelColumn, otherInfo);
                                                styleModel.SetDirectInfo(row, otherModelColumn, info);
                                                styleModel.SetDirectInfo(row, modelColumn, otherInfo);
                                            }
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                    }
                                    // Cell spans are exchanged with the same anchor rule as the
                                    // header spans, for every row of the data model in the two
                                    // model columns.
                                    if (!spanSwapped)
                                    {
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            for (int row = 0; row < dataModel.RowCount; row++)
                                            {
                                                span = spanModel.Find(row, modelColumn);
                                                otherSpan = spanModel.Find(row, otherModelColumn);
                                                spanModel.Remove(row, otherModelColumn);
                                                spanModel.Remove(row, modelColumn);
                                                if ((span != null) && (span.Row == row) && (span.Column == modelColumn))
                                                    spanModel.Add(row, otherModelColumn, span.RowCount, span.ColumnCount);
                                                if ((otherSpan != null) && (otherSpan.Row == row) && (otherSpan.Column == otherModelColumn))
                                                    spanModel.Add(row, modelColumn, otherSpan.RowCount, otherSpan.ColumnCount);
                                            }
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Grouping is resumed with the saved SuspendGrouping value first.
                                // If the model marked its groups dirty during the swap, Group is
                                // run again with the model's own SortInfo and GroupComparer.
                                // groupsDirty is then set back to the value saved before the swap.
                                if (groupDataModel != null)
                                {
                                    groupDataModel.SuspendGrouping = suspendGrouping;
                                    if (groupDataModel.groupsDirty)
                                        groupDataModel.Group(groupDataModel.SortInfo, groupDataModel.GroupComparer);
                                    groupDataModel.groupsDirty = groupsDirty;
                                }
                            }
                        }
                    }
                }
                else if (fromColumn == -1)
                {
                    // Entire-row branch. Unlike the column branch, the worksheet and row-header
                    // sheet swaps sit inside the MappedCount check, so they run in bulk only when
                    // the row layout reports a MappedCount of zero. Column indices and counts are
                    // passed as -1.
                    if (rowLayout.MappedCount == 0)
                    {
                        if (isDataManager)
                        {
                            dataManager.SwapInternal(fromRow, -1, toRow, -1, rowCount, -1, ops, out swapped);
                            if (!swapped && !dataOnly)
                                swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, -1, fromRow, -1, rowCount, -1, nonDataOptions));
                        }
                        else
                        {
                            swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, -1, fromRow, -1, rowCount, -1, ops));
                        }
                        // The row-header sheet is swapped only after the main worksheet swap
                        // succeeds. If either step fails, its result is passed to ThrowIfFailed.
                        if (swapped)
                        {
                            swapped = (bool)(result = Worksheet.RowHeaderWorksheet.Swap(toRow, -1, fromRow, -1, rowCount, -1, ops));
                        }
                        if (!swapped) ActionResultThrower.ThrowIfFailed(ref result);
                        // As in the column branch, each model with IRangeSupport is swapped in one
                        // call and its flag is set. The data model is skipped for a
                        // WorksheetDataModel, whose data SwapInternal has already moved.
                        if (rowHeaderModel is IRangeSupport)
                        {
                            ((IRangeSupport)rowHeaderModel).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                            rowHeaderSwapped = true;
                        }
                        if (dataModel is IRangeSupport)
                        {
                            if (!isDataManager)
                                ((IRangeSupport)dataModel).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                            dataSwapped = true;
                        }
                        if (!dataOnly)
                        {
                            if (rowHeaderStyleModel is IRangeSupport)
                            {
                                ((IRangeSupport)rowHeaderStyleModel).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                rowHeaderStyleSwapped = true;
                            }
                            if (rowHeaderSpanModel is IRangeSupport)
                            {
                                ((IRangeSupport)rowHeaderSpanModel).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                rowHeaderSpanSwapped = true;
                            }
                            // rowAxisModel holds the per-row axis settings in this branch. A
                            // WorksheetAxisModel is not swapped, but rowAxisSwapped is still set.
                            // Because of that, axisSwapped stays false and the cached axis manager
                            // swaps the rows at the end.
                            if (rowAxisModel is IMovable)
                            {
                                if (!(rowAxisModel is WorksheetAxisModel))
                                    ((IMovable)rowAxisModel).Swap(fromRow, toRow, rowCount);
                                rowAxisSwapped = true;
                            }
                            if (styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                    ((IRangeSupport)styleModel).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                styleSwapped = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport)spanModel).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                spanSwapped = true;
                            }
                            if (isDataManager) sparklinesSwapped = true;
                            else if (sparklineContainer is IRangeSupport && !sparklinesSwapped)
                            {
                                ((IRangeSupport)sparklineContainer).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                sparklinesSwapped = true;
                            }
                        }
                    }
                    // The per-row pass runs if row-header data or cell data is still unswapped.
                    // When dataOnly is false, it also runs if any row-header style, row-header
                    // span, row axis, cell style or cell span flag is still false.
                    if (!(rowHeaderSwapped && dataSwapped) || (!dataOnly && !(rowHeaderStyleSwapped && rowHeaderSpanSwapped && rowAxisSwapped && styleSwapped && spanSwapped)))
                    {
                        // The row order follows the same rule as for columns. Example: fromRow 1,
                        // toRow 3, count 2 gives the pairs (2,4), (1,3) with stop 0. fromRow 8,
                        // toRow 0, count 2 gives (8,0), (9,1) with stop 10.
                        if (fromRow < toRow)
                        {
                            fromRowStart = fromRow + rowCount - 1;
                            toRowStart = toRow + rowCount - 1;
                            rowStop = fromRow - 1;
                            rowStep = -1;
                        }
                        else
                        {
                            fromRowStart = fromRow;
                            toRowStart = toRow;
                            rowStop = fromRow + rowCount;
                            rowStep = 1;
                        }
                        viewRow = fromRowStart;
                        otherViewRow = toRowStart;
                        while (viewRow != rowStop)
                        {
                            // Each view row is converted to its model row. The worksheet, the
                            // row-header sheet and every range-capable model are then swapped for
                            // that one pair, with count 1 and columns -1.
                            modelRow = GetModelRowFromViewRow(viewRow);
                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                            if (isDataManager)
                            {
                                dataManager.SwapInternal(modelRow, -1, otherModelRow, -1, 1, -1, ops, out swapped);
                                if (!swapped && !dataOnly)
                                    swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(modelRow, -1, otherModelRow, -1, 1, -1, nonDataOptions));
                            }
                            else
                            {
                                swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(modelRow, -1, otherModelRow, -1, 1, -1, ops));
                            }
                            if (swapped)
                                swapped = (bool)(result = Worksheet.RowHeaderWorksheet.Swap(modelRow, -1, otherModelRow, -1, 1, -1, ops));
                            if (!swapped)
                                ActionResultThrower.ThrowIfFailed(ref result);
                            if (rowHeaderModel is IRangeSupport)
                                ((IRangeSupport)rowHeaderModel).Swap(modelRow, -1, otherModelRow, -1, 1, -1);
                            if (dataModel is IRangeSupport && !isDataManager)
                                ((IRangeSupport)dataModel).Swap(modelRow, -1, otherModelRow, -1, 1, -1);
                            if (!dataOnly)
                            {
                                if (rowHeaderStyleModel is IRangeSupport)
                                    ((IRangeSupport)rowHeaderStyleModel).Swap(modelRow, -1, otherModelRow, -1, 1, -1);
                                if (rowHeaderSpanModel is IRangeSupport)
                                    ((IRangeSupport)rowHeaderSpanModel).Swap(modelRow, -1, otherModelRow, -1, 1, -1);
                                if (rowAxisModel is IMovable && !(rowAxisModel is WorksheetAxisModel))
                                    ((IMovable)rowAxisModel).Swap(modelRow, otherModelRow, 1);
                                if (styleModel is IRangeSupport && !(styleModel is WorksheetStyleModel))
                                    ((IRangeSupport)styleModel).Swap(modelRow, -1, otherModelRow, -1, 1, -1);
                                if (spanModel is IRangeSupport)
                                    ((IRangeSupport)spanModel).Swap(modelRow, -1, otherModelRow, -1, 1, -1);
                                if (!isDataManager && sparklineContainer is IRangeSupport && !sparklinesSwapped)
                                    ((IRangeSupport)sparklineContainer).Swap(modelRow, -1, otherModelRow, -1, 1, -1);
                            }
                            viewRow += rowStep;
                            otherViewRow += rowStep;
                        }
                        // The flags are reset from the model interfaces in the same way as in the
                        // column branch. Only models that lack IRangeSupport or IMovable go on to
                        // the manual row exchanges.
                        rowHeaderSwapped = rowHeaderModel is IRangeSupport;
                        dataSwapped = dataModel is IRangeSupport;
                        if (!dataOnly)
                        {
                            rowHeaderStyleSwapped = rowHeaderStyleModel is IRangeSupport;
                            rowHeaderSpanSwapped = rowHeaderSpanModel is IRangeSupport;
                            rowAxisSwapped = rowAxisModel is IMovable;
                            styleSwapped = styleModel is IRangeSupport;
                            spanSwapped = spanModel is IRangeSupport;
                        }
                        if (!(rowHeaderSwapped && dataSwapped) || (!dataOnly && !(rowHeaderStyleSwapped && rowHeaderSpanSwapped && rowAxisSwapped && styleSwapped && spanSwapped)))
                        {
                            // The manual row-header exchange swaps the row-level expression at
                            // column -1. Then, for each row-header column, it swaps notes, tags,
                            // expressions and editor-checked values.
                            if (!rowHeaderSwapped)
                            {
                                viewRow = fromRowStart;
                                otherViewRow = toRowStart;
                                while (viewRow != rowStop)
                                {
                                    modelRow = GetModelRowFromViewRow(viewRow);
                                    otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                    if (rowHeaderModel is IExpressionSupport)
                                    {
                                        expression = ((IExpressionSupport)rowHeaderModel).GetExpression(otherModelRow, -1);
                                        ((IExpressionSupport)rowHeaderModel).SetExpression(otherModelRow, -1, ((IExpressionSupport)rowHeaderModel).GetExpression(modelRow, -1));
                                        ((IExpressionSupport)rowHeaderModel).SetExpression(modelRow, -1, expression);
                                    }
                                    for (int column = 0; column < rowHeaderModel.ColumnCount; column++)
                                    {
                                        note = rowHeaderModel.GetNote(otherModelRow, column);
                                        rowHeaderModel.SetNote(otherModelRow, column, rowHeaderModel.GetNote(modelRow, column));
                                        rowHeaderModel.SetNote(modelRow, column, note);
                                        tag = rowHeaderModel.GetTag(otherModelRow, column);
                                        rowHeaderModel.SetTag(otherModelRow, column, rowHeaderModel.GetTag(modelRow, column));
                                        rowHeaderModel.SetTag(modelRow, column, tag);
                                        if (rowHeaderModel is IExpressionSupport)
                                        {
                                            expression = ((IExpressionSupport)rowHeaderModel).GetExpression(otherModelRow, column);
                                            ((IExpressionSupport)rowHeaderModel).SetExpression(otherModelRow, column, ((IExpressionSupport)rowHeaderModel).GetExpression(modelRow, column));
                                            ((IExpressionSupport)rowHeaderModel).SetExpression(modelRow, column, expression);
                                        }
                                        value = rowHeaderModel.GetValue(modelRow, column);
                                        otherValue = rowHeaderModel.GetValue(otherModelRow, column);
                                        // toRow + viewRow - fromRow is the view row of the
                                        // destination, because both indices move in step. Example:
                                        // fromRow 3, toRow 10, viewRow 5 gives 12. With
                                        // AltRowCount 2, the destination uses alternating index 0,
                                        // while the source cell uses 5 % 2 = 1.
                                        rowHeaderStyleModel.GetCompositeInfo(otherModelRow, column, (toRow + viewRow - fromRow) % rowHeaderStyleModel.AltRowCount, info);
                                        editor = info.Editor;
                                        if (editor == null || editor.IsValid(value))
                                        {
                                            try
                                            {
                                                rowHeaderModel.SetValue(otherModelRow, column, value);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        rowHeaderStyleModel.GetCompositeInfo(modelRow, column, viewRow % rowHeaderStyleModel.AltRowCount, info);
                                        editor = info.Editor;
                                        if (editor == null || editor.IsValid(otherValue))
                                        {
                                            try
                                            {
                                                rowHeaderModel.SetValue(modelRow, column, otherValue);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    viewRow += rowStep;
                                    otherViewRow += rowStep;
                                }
                            }
                            // The same grouping suspension used in the column branch protects the
                            // manual row exchanges of a GroupDataModel.
                            GroupDataModel groupDataModel2 = dataModel as GroupDataModel;
                            bool groupsDirty2 = false;
                            bool suspendGrouping2 = false;
                            if (groupDataModel2 != null)
                            {
                                groupsDirty2 = groupDataModel2.groupsDirty;
                                suspendGrouping2 = groupDataModel2.SuspendGrouping;
                                groupDataModel2.SuspendGrouping = true;
                            }
                            try
                            {
                                // The manual data exchange for rows walks each column of the data
                                // model for both model rows. It swaps the row-level expression
                                // first, then each cell's notes, tags, expressions and
                                // editor-checked values.
                                if (!dataSwapped)
                                {
                                    viewRow = fromRowStart;
                                    otherViewRow = toRowStart;
                                    while (viewRow != rowStop)
                                    {
                                        modelRow = GetModelRowFromViewRow(viewRow);
                                        otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                        if (dataModel is IExpressionSupport)
                                        {
                                            expression = ((IExpressionSupport)dataModel).GetExpression(otherModelRow, -1);
                                            ((IExpressionSupport)dataModel).SetExpression(otherModelRow, -1, ((IExpressionSupport)dataModel).GetExpression(modelRow, -1));
                                            ((IExpressionSupport)dataModel).SetExpression(modelRow, -1, expression);
                                        }
                                        for (int column = 0; column < dataModel.ColumnCount; column++)
                                        {
                                            note = dataModel.GetNote(otherModelRow, column);
                                            dataModel.SetNote(otherModelRow, column, dataModel.GetNote(modelRow, column));
                                            dataModel.SetNote(modelRow, column, note);
                                            tag = dataModel.GetTag(otherModelRow, column);
                                            dataModel.SetTag(otherModelRow, column, dataModel.GetTag(modelRow, column));
                                            dataModel.SetTag(modelRow, column, tag);
                                            if (dataModel is IExpressionSupport)
                                            {
                                                expression = ((IExpressionSupport)dataModel).GetExpression(otherModelRow, column);
                                                ((IExpressionSupport)dataModel).SetExpression(otherModelRow, column, ((IExpressionSupport)dataModel).GetExpression(modelRow, column));
                                                ((IExpressionSupport)dataModel).SetExpression(modelRow, column, expression);
                                            }
                                            value = dataModel.GetValue(modelRow, column);
                                            otherValue = dataModel.GetValue(otherModelRow, column);
                                            // The editor for each write comes from the composite
                                            // cell style at the destination. The alternating-row
                                            // index for the destination uses its view row,
                                            // computed as described for the row-header pass.
                                            styleModel.GetCompositeInfo(otherModelRow, column, (toRow + viewRow - fromRow) % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(otherModelRow, column, value);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            styleModel.GetCompositeInfo(modelRow, column, viewRow % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(otherValue))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(modelRow, column, otherValue);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        viewRow += rowStep;
                                        otherViewRow += rowStep;
                                    }
                                }
                                if (!dataOnly)
                                {
                                    if (!rowHeaderStyleSwapped)
                                    {
                                        viewRow = fromRowStart;
                                        otherViewRow = toRowStart;
                                        while (viewRow != rowStop)
                                        {
                                            modelRow = GetModelRowFromViewRow(viewRow);
                                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                            // Row-header styles are swapped at column -1 for the
                                            // row-level style and then for each row-header column.
                                            rowHeaderStyleModel.GetDirectInfo(modelRow, -1, info);
                                            rowHeaderStyleModel.GetDirectInfo(otherModelRow, -1, otherInfo);
                                            rowHeaderStyleModel.SetDirectInfo(otherModelRow, -1, info);
                                            rowHeaderStyleModel.SetDirectInfo(modelRow, -1, otherInfo);
                                            for (int column = 0; column < rowHeaderModel.ColumnCount; column++)
                                            {
                                                rowHeaderStyleModel.GetDirectInfo(modelRow, column, info);
                                                rowHeaderStyleModel.GetDirectInfo(otherModelRow, column, otherInfo);
                                                rowHeaderStyleModel.SetDirectInfo(otherModelRow, column, info);
                                                rowHeaderStyleModel.SetDirectInfo(modelRow, column, otherInfo);
                                            }
                                            viewRow += rowStep;
                                            otherViewRow += rowStep;
                                        }
                                    }
                                    // The manual row-axis exchange copies the same seven settings
                                    // as the column-axis pass, using rowAxisModel. It sets
                                    // axisSwapped so the cached axis manager is not asked to swap
                                    // the rows again.
                                    if (!rowAxisSwapped)
                                    {
                                        viewRow = fromRowStart;
                                        otherViewRow = toRowStart;
                                        while (viewRow != rowStop)
                                        {
                                            modelRow = GetModelRowFromViewRow(viewRow);
                                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                            mergePolicy = rowAxisModel.GetMergePolicy(otherModelRow);
                                            rowAxisModel.SetMergePolicy(otherModelRow, rowAxisModel.GetMergePolicy(modelRow));
                                            rowAxisModel.SetMergePolicy(modelRow, mergePolicy);
                                            flag = rowAxisModel.GetPageBreak(otherModelRow);
                                            rowAxisModel.SetPageBreak(otherModelRow, rowAxisModel.GetPageBreak(modelRow));
                                            rowAxisModel.SetPageBreak(modelRow, flag);
                                            flag = rowAxisModel.GetResizable(otherModelRow);
                                            rowAxisModel.SetResizable(otherModelRow, rowAxisModel.GetResizable(modelRow));
                                            rowAxisModel.SetResizable(modelRow, flag);
                                            size = rowAxisModel.GetSize(otherModelRow);
                                            rowAxisModel.SetSize(otherModelRow, rowAxisModel.GetSize(modelRow));
                                            rowAxisModel.SetSize(modelRow, size);
                                            sortIndicator = rowAxisModel.GetSortIndicator(otherModelRow);
                                            rowAxisModel.SetSortIndicator(otherModelRow, rowAxisModel.GetSortIndicator(modelRow));
                                            rowAxisModel.SetSortIndicator(modelRow, sortIndicator);
                                            tag = rowAxisModel.GetTag(otherModelRow);
                                            rowAxisModel.SetTag(otherModelRow, rowAxisModel.GetTag(modelRow));
                                            rowAxisModel.SetTag(modelRow, tag);
                                            flag = rowAxisModel.GetVisible(otherModelRow);
                                            rowAxisModel.SetVisible(otherModelRow, rowAxisModel.GetVisible(modelRow));
                                            rowAxisModel.SetVisible(modelRow, flag);
                                            axisSwapped = true;
                                            viewRow += rowStep;
                                            otherViewRow += rowStep;
                                        }
                                    }
                                    if (!rowHeaderSpanSwapped)
                                    {
                                        viewRow = fromRowStart;
                                        otherViewRow = toRowStart;
                                        while (viewRow != rowStop)
                                        {
                                            modelRow = GetModelRowFromViewRow(viewRow);
                                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                            for (int column = 0; column < rowHeaderModel.ColumnCount; column++)
                                            {
                                                // Row-header spans follow the same anchor rule. A
                                                // span is moved to the other row only when it starts
                                                // exactly at (modelRow, column) or (otherModelRow,
                                                // column), and it keeps its size.
                                                span = rowHeaderSpanModel.Find(modelRow, column);
                                                otherSpan = rowHeaderSpanModel.Find(otherModelRow, column);
                                                rowHeaderSpanModel.Remove(otherModelRow, column);
                                                rowHeaderSpanModel.Remove(modelRow, column);
                                                if ((span != null) && (span.Row == modelRow) && (span.Column == column))
                                                    rowHeaderSpanModel.Add(otherModelRow, column, span.RowCount, span.ColumnCount);
                                                if ((otherSpan != null) && (otherSpan.Row == otherModelRow) && (otherSpan.Column == column))
                                                    rowHeaderSpanModel.Add(modelRow, column, otherSpan.RowCount, otherSpan.ColumnCount);
                                            }
                                            viewRow += rowStep;
                                            otherViewRow += rowStep;
                                        }
                                    }
                                    if (!styleSwapped)
                                    {
                                        viewRow = fromRowStart;
                                        otherViewRow = toRowStart;
                                        while (viewRow != rowStop)
                                        {
                                            modelRow = GetModelRowFromViewRow(viewRow);
                                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                            // Cell styles are swapped at column -1 for the
                                            // row-level style and then for every data column.
                                            styleModel.GetDirectInfo(modelRow, -1, info);
                                            styleModel.GetDirectInfo(otherModelRow, -1, otherInfo);
                                            styleModel.SetDirectInfo(otherModelRow, -1, info);
                                            styleModel.SetDirectInfo(modelRow, -1, otherInfo);
                                            for (int column = 0; column < dataModel.ColumnCount; column++)
                                            {
                                                styleModel.GetDirectInfo(modelRow, column, info);
                                                styleModel.GetDirectInfo(otherModelRow, column, otherInfo);
                                                styleModel.SetDirectInfo(otherModelRow, column, info);
                                                styleModel.SetDirectInfo(modelRow, column, otherInfo);
                                            }
                                            viewRow += rowStep;
                                            otherViewRow += rowStep;
                                        }
                                    }
                                    if (!spanSwapped)
                                    {
                                        viewRow = fromRowStart;
                                        otherViewRow = toRowStart;
                                        while (viewRow != rowStop)
                                        {
                                            modelRow = GetModelRowFromViewRow(viewRow);
                                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                            for (int column = 0; column < dataModel.ColumnCount; column++)
                                            {
                                                // Cell spans are exchanged across every data column,
                                                // using the same find, remove and anchored re-add
                                                // steps as the other span passes.
                                                span = spanModel.Find(modelRow, column);
                                                otherSpan = spanModel.Find(otherModelRow, column);
                                                spanModel.Remove(otherModelRow, column);
                                                spanModel.Remove(modelRow, column);
                                                if ((span != null) && (span.Row == modelRow) && (span.Column == column))
                                                    spanModel.Add(otherModelRow, column, span.RowCount, span.ColumnCount);
                                                if ((otherSpan != null) && (otherSpan.Row == otherModelRow) && (otherSpan.Column == column))
                                                    spanModel.Add(modelRow, column, otherSpan.RowCount, otherSpan.ColumnCount);
                                            }
                                            viewRow += rowStep;
                                            otherViewRow += rowStep;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (groupDataModel2 != null)
                                {
                                    groupDataModel2.SuspendGrouping = suspendGrouping2;
                                    if (groupDataModel2.groupsDirty)
                                        groupDataModel2.Group(groupDataModel2.SortInfo, groupDataModel2.GroupComparer);
                                    groupDataModel2.groupsDirty = groupsDirty2;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Rectangle branch. Bulk swaps run only when neither the row layout nor the
                    // column layout reports any mapping. Headers, footers and axes are not
                    // touched, because only part of each row and column moves.
                    if ((rowLayout.MappedCount == 0) && (columnLayout.MappedCount == 0))
                    {
                        if (isDataManager)
                        {
                            dataManager.SwapInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, ops, out swapped);
                            if (!swapped && !dataOnly)
                                swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, nonDataOptions));
                        }
                        else
                        {
                            swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, ops));
                        }
                        // Any failure from the data manager or worksheet swap is raised here,
                        // before the cell models are changed.
                        if (!swapped) ActionResultThrower.ThrowIfFailed(ref result);

                        if (dataModel is IRangeSupport)
                        {
                            if (!isDataManager)
                                ((IRangeSupport)dataModel).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                            dataSwapped = true;
                        }
                        if (!dataOnly)
                        {
                            if (styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                    ((IRangeSupport)styleModel).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                styleSwapped = true;
                            }
                            if (spanModel is IRangeSupport)
                            {
                                ((IRangeSupport)spanModel).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                spanSwapped = true;
                            }
                            if (isDataManager) sparklinesSwapped = true;
                            else if (sparklineContainer is IRangeSupport && !sparklinesSwapped)
                            {
                                ((IRangeSupport)sparklineContainer).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                sparklinesSwapped = true;
                            }
                        }
                    }
                    // The per-cell pass runs when the data is still unswapped. Outside data-only
                    // mode, it also runs when the style or span model still needs swapping.
                    if (!dataSwapped || (!dataOnly && !(styleSwapped && spanSwapped)))
                    {
                        // The row and column directions are chosen independently, using the same
                        // rule as the other branches. Example: fromRow 0, toRow 1, rowCount 2 runs
                        // rows backwards from 1, while fromColumn 5, toColumn 2 runs columns
                        // forwards from 5.
                        if (fromRow < toRow)
                        {
                            fromRowStart = fromRow + rowCount - 1;
                            toRowStart = toRow + rowCount - 1;
                            rowStop = fromRow - 1;
                            rowStep = -1;
                        }
                        else
                        {
                            fromRowStart = fromRow;
                            toRowStart = toRow;
                            rowStop = fromRow + rowCount;
                            rowStep = 1;
                        }
                        if (fromColumn < toColumn)
                        {
                            fromColumnStart = fromColumn + columnCount - 1;
                            toColumnStart = toColumn + columnCount - 1;
                            columnStop = fromColumn - 1;
                            columnStep = -1;
                        }
                        else
                        {
                            fromColumnStart = fromColumn;
                            toColumnStart = toColumn;
                            columnStop = fromColumn + columnCount;
                            columnStep = 1;
                        }
                        // The nested loops visit every cell pair in the rectangle, rows outer and
                        // columns inner. Each view cell is mapped to its model row and column, and
                        // that single cell is swapped with count 1 by 1.
                        viewRow = fromRowStart;
                        otherViewRow = toRowStart;
                        while (viewRow != rowStop)
                        {
                            modelRow = GetModelRowFromViewRow(viewRow);
                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                            viewColumn = fromColumnStart;
                            otherViewColumn = toColumnStart;
                            while (viewColumn != columnStop)
                            {
                                modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                if (isDataManager)
                                {
                                    // The worksheet swap for a single cell uses the same fallback:
                                    // if SwapInternal reports failure outside data-only mode, the
                                    // worksheet is retried with nonDataOptions.
                                    dataManager.SwapInternal(modelRow, modelColumn, otherModelRow, otherModelColumn, 1, 1, ops, out swapped);
                                    if (!swapped && !dataOnly)
                                        swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(modelRow, modelColumn, otherModelRow, otherModelColumn, 1, 1, nonDataOptions));
                                }
                                else
                                    swapped = (bool)(result = ((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(modelRow, modelColumn, otherModelRow, otherModelColumn, 1, 1, ops));

                                if (!swapped)
                                {
                                    ActionResultThrower.ThrowIfFailed(ref result);
                                }

                                if (dataModel is IRangeSupport && !isDataManager)
                                    ((IRangeSupport)dataModel).Swap(modelRow, modelColumn, otherModelRow, otherModelColumn, 1, 1);
                                if (!dataOnly)
                                {
                                    // Style and span swaps per cell check their flags, so a model
                                    // already swapped in bulk is not swapped a second time. A
                                    // WorksheetStyleModel is skipped.
                                    if ((styleModel is IRangeSupport) && !styleSwapped && !(styleModel is WorksheetStyleModel))
                                    {
                                        ((IRangeSupport)styleModel).Swap(modelRow, modelColumn, otherModelRow, otherModelColumn, 1, 1);
                                    }
                                    if ((spanModel is IRangeSupport) && !spanSwapped)
                                    {
                                        ((IRangeSupport)spanModel).Swap(modelRow, modelColumn, otherModelRow, otherModelColumn, 1, 1);
                                    }
                                    // Per-cell sparklines are swapped only for non-worksheet
                                    // models.
                                    if (!isDataManager && sparklineContainer is IRangeSupport && !sparklinesSwapped)
                                        ((IRangeSupport)sparklineContainer).Swap(modelRow, modelColumn, otherModelRow, otherModelColumn, 1, 1);
                                }
                                viewColumn += columnStep;
                                otherViewColumn += columnStep;
                            }
                            viewRow += rowStep;
                            otherViewRow += rowStep;
                        }
                        // The flags are recomputed from the interfaces. Only a data, style or span
                        // model without IRangeSupport leads to the manual cell exchange below.
                        dataSwapped = dataModel is IRangeSupport;
                        if (!dataOnly)
                        {
                            styleSwapped = styleModel is IRangeSupport;
                            spanSwapped = spanModel is IRangeSupport;
                        }
                        if (!dataSwapped || (!dataOnly && !(styleSwapped && spanSwapped)))
                        {
                            // A GroupDataModel has grouping suspended here too, while the manual
                            // cell exchanges run.
                            GroupDataModel groupDataModel3 = dataModel as GroupDataModel;
                            bool groupsDirty3 = false;
                            bool suspendGrouping3 = false;
                            if (groupDataModel3 != null)
                            {
                                groupsDirty3 = groupDataModel3.groupsDirty;
                                suspendGrouping3 = groupDataModel3.SuspendGrouping;
                                groupDataModel3.SuspendGrouping = true;
                            }
                            try
                            {
                                if (!dataSwapped)
                                {
                                    viewRow = fromRowStart;
                                    otherViewRow = toRowStart;
                                    while (viewRow != rowStop)
                                    {
                                        modelRow = GetModelRowFromViewRow(viewRow);
                                        otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                        viewColumn = fromColumnStart;
                                        otherViewColumn = toColumnStart;
                                        while (viewColumn != columnStop)
                                        {
                                            modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                            otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                            // Each cell pair exchanges its note, tag and
                                            // expression directly. No row-level or column-level
                                            // entries are involved, because neither index is -1.
                                            note = dataModel.GetNote(otherModelRow, otherModelColumn);
                                            dataModel.SetNote(otherModelRow, otherModelColumn, dataModel.GetNote(modelRow, modelColumn));
                                            dataModel.SetNote(modelRow, modelColumn, note);
                                            tag = dataModel.GetTag(otherModelRow, otherModelColumn);
                                            dataModel.SetTag(otherModelRow, otherModelColumn, dataModel.GetTag(modelRow, modelColumn));
                                            dataModel.SetTag(modelRow, modelColumn, tag);
                                            if (dataModel is IExpressionSupport)
                                            {
                                                expression = ((IExpressionSupport)dataModel).GetExpression(otherModelRow, otherModelColumn);
                                                ((IExpressionSupport)dataModel).SetExpression(otherModelRow, otherModelColumn, ((IExpressionSupport)dataModel).GetExpression(modelRow, modelColumn));
                                                ((IExpressionSupport)dataModel).SetExpression(modelRow, modelColumn, expression);
                                            }
                                            value = dataModel.GetValue(modelRow, modelColumn);
                                            otherValue = dataModel.GetValue(otherModelRow, otherModelColumn);
                                            // Values are written crosswise under the destination
                                            // cell's composite editor. The alternating-row index
                                            // is the destination's view row for the first write
                                            // and the source's view row for the second.
                                            styleModel.GetCompositeInfo(otherModelRow, otherModelColumn, (toRow + viewRow - fromRow) % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(value))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(otherModelRow, otherModelColumn, value);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            styleModel.GetCompositeInfo(modelRow, modelColumn, viewRow % styleModel.AltRowCount, info);
                                            editor = info.Editor;
                                            if (editor == null || editor.IsValid(otherValue))
                                            {
                                                try
                                                {
                                                    dataModel.SetValue(modelRow, modelColumn, otherValue);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            viewColumn += columnStep;
                                            otherViewColumn += columnStep;
                                        }
                                        viewRow += rowStep;
                                        otherViewRow += rowStep;
                                    }
                                }
                                if (!dataOnly)
                                {
                                    if (!styleSwapped)
                                    {
                                        viewRow = fromRowStart;
                                        otherViewRow = toRowStart;
                                        while (viewRow != rowStop)
                                        {
                                            modelRow = GetModelRowFromViewRow(viewRow);
                                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                            viewColumn = fromColumnStart;
                                            otherViewColumn = toColumnStart;
                                            while (viewColumn != columnStop)
                                            {
                                                modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                                otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                                // Direct cell styles are exchanged one cell pair at
                                                // a time. Both styles are read before either is
                                                // written.
                                                styleModel.GetDirectInfo(modelRow, modelColumn, info);
                                                styleModel.GetDirectInfo(otherModelRow, otherModelColumn, otherInfo);
                                                styleModel.SetDirectInfo(otherModelRow, otherModelColumn, info);
                                                styleModel.SetDirectInfo(modelRow, modelColumn, otherInfo);
                                                viewColumn += columnStep;
                                                otherViewColumn += columnStep;
                                            }
                                            viewRow += rowStep;
                                            otherViewRow += rowStep;
                                        }
                                    }
                                    if (!spanSwapped)
                                    {
                                        viewRow = fromRowStart;
                                        otherViewRow = toRowStart;
                                        while (viewRow != rowStop)
                                        {
                                            modelRow = GetModelRowFromViewRow(viewRow);
                                            otherModelRow = GetModelRowFromViewRow(otherViewRow);
                                            viewColumn = fromColumnStart;
                                            otherViewColumn = toColumnStart;
                                            while (viewColumn != columnStop)
                                            {
                                                modelColumn = GetModelColumnFromViewColumn(viewColumn);
                                                otherModelColumn = GetModelColumnFromViewColumn(otherViewColumn);
                                                // Spans anchored at either cell of the pair are
                                                // moved to the opposite cell with their size
                                                // unchanged. Spans anchored elsewhere are removed
                                                // from these positions and are not re-added.
                                                span = spanModel.Find(modelRow, modelColumn);
                                                otherSpan = spanModel.Find(otherModelRow, otherModelColumn);
                                                spanModel.Remove(otherModelRow, otherModelColumn);
                                                spanModel.Remove(modelRow, modelColumn);
                                                if ((span != null) && (span.Row == modelRow) && (span.Column == modelColumn))
                                                    spanModel.Add(otherModelRow, otherModelColumn, span.RowCount, span.ColumnCount);
                                                if ((otherSpan != null) && (otherSpan.Row == otherModelRow) && (otherSpan.Column == otherModelColumn))
                                                    spanModel.Add(modelRow, modelColumn, otherSpan.RowCount, otherSpan.ColumnCount);
                                                viewColumn += columnStep;
                                                otherViewColumn += columnStep;
                                            }
                                            viewRow += rowStep;
                                            otherViewRow += rowStep;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Grouping is restored, regrouped if needed and its dirty flag
                                // reset, exactly as in the other two branches.
                                if (groupDataModel3 != null)
                                {
                                    groupDataModel3.SuspendGrouping = suspendGrouping3;
                                    if (groupDataModel3.groupsDirty)
                                        groupDataModel3.Group(groupDataModel3.SortInfo, groupDataModel3.GroupComparer);
                                    groupDataModel3.groupsDirty = groupsDirty3;
                                }
                            }
                        }
                    }
                }

                // The remaining steps apply only outside data-only mode.
                if (!dataOnly)
                {
                    // axisSwapped is set only by the manual axis exchanges. When those did not
                    // run, the cached linear-range axis data is swapped for whole columns or whole
                    // rows. A rectangle swap has no axis step.
                    if (!axisSwapped)
                    {
                        if (fromRow == -1)
                            CachedLinearRangeAxisManager.SwapColumns(fromColumn, toColumn, columnCount);
                        else if (fromColumn == -1)
                            CachedLinearRangeAxisManager.SwapRows(fromRow, toRow, rowCount);
                    }

                    // The drawing container is called a second time with an extra argument of
                    // true, after all model changes are finished. The first call ran before
                    // validation of the request shape.
                    DrawingContainer.SwapRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true);
                }
            }
        }
    }
}
