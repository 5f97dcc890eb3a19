/*
 * Swaps two equal-sized blocks of a sheet: whole columns, whole rows, or a rectangle of cells. The
 * swap is applied to the sheet's data, header and footer data, styles, spans, axis settings,
 * sparklines, filter bar and drawing shapes. SwapRange first tries a bulk stage: a swap on the
 * worksheet, or SwapInternal when the data model is a WorksheetDataModel, and then one
 * IRangeSupport or IMovable call per component, each recorded in a local "finished" flag. If the
 * bulk stage is skipped or a needed component lacks the interface, the same index pairs are walked
 * one at a time. Components still unflagged after that fall back to exchanging notes, tags,
 * expressions, values, style info and spans through getters and setters, with GroupDataModel
 * grouping suspended around the work. CachedLinearRangeAxisManager and the drawing container are
 * updated last.
 */
using System;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
using ManipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// <para class="purpose">Manages rows and columns in the sheet.</para>
	/// <para class="feature">Functional Group: <see cref="FarPoint.Win.Spread.SheetView"/>.</para>
	/// <para class="remarks">
	/// <para>SheetView manages rows and columns in a sheet. It provides direct access to the data model and also provides convenient 
	/// functions that take into account that display may not be the same as the model (some rows and columns may not be displayed, for instance).</para>
	/// </para>
	/// </summary>
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, ISerializePresentation2, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, ISerializeSupport3, ISerializeStyles2, IDisposable, ICustomTypeDescriptor, IImportState
	{
        /// <summary>
        /// Moves the contents of the specified cells to another location.
        /// </summary>
        /// <param name="fromRow">Integer value that represents the row index from which to begin the swap. A value of -1 for fromRow means the entire column is to be moved.</param>
        /// <param name="fromColumn">Integer value that represents the column index from which to begin the swap. A value of -1 for fromColumn means the entire row is to be moved.</param>
        /// <param name="toRow">Integer value that represents the row index where the swap ends. A value of -1 for toRow means the entire column is to be moved.</param>
        /// <param name="toColumn">Integer value that represents the column index where the swap ends. A value of -1 for toColumn means the entire row is to be moved.</param>
        /// <param name="rowCount">Integer value that represents the number of rows to be swapped.</param>
        /// <param name="columnCount">Integer value that represents the number of columns to be swapped.</param>
        /// <param name="dataOnly">Only Moves the data of the specified cells to a specific location without moving the cells, themselves.</param>
        public void SwapRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            // Each flag marks one component as already swapped, so later stages skip it. The
            // components are the data model, header and footer data, header and footer styles and
            // spans, the axis, the style and span models, sparklines and the filter bar. All flags
            // start false, so nothing counts as handled until a stage sets its flag.
            bool modelfinished = false;
            bool success = false;
            bool columnfinished = false;
            bool rowsfinished = false;
            bool columnheaderrowsfinished = false;
            bool filterbarfinished = false;
            bool columnheaderspanfinished = false;
            bool columnfooterfinished = false;
            bool columnfooterrowsfinished = false;
            bool columnfooterspanfinished = false;
            bool columnmodelfinished = false;
            bool rowheadercolumnsfinished = false;
            bool rowheaderspanfinished = false;
            bool rowmodelfinished = false;
            bool stylemodelfinished = false;
            bool spanmodelfinished = false;
            bool sparklinefinished = false;
            // Set only inside the legacy axis loops. If it is still false at the end, the closing
            // step asks CachedLinearRangeAxisManager to move the column or row block.
            bool axisswapped = false;
            Model.CellRange matoldinterval, matnewinterval;
            CellType.IEditor editor;
            // These two StyleInfo buffers are reused throughout. GetCompositeInfo fills toInfo to
            // read the destination cell's editor. For direct-style swaps, GetDirectInfo fills
            // toInfo and fromInfo with the two sides, which are then written back crosswise.
            StyleInfo toInfo = new StyleInfo();
            StyleInfo fromInfo = new StyleInfo();

            // Each index may be -1 (entire row or column) or a valid model index. If any index
            // falls outside that range, the whole body is skipped and the call returns without an
            // exception and without changing anything. Counts are not part of this test; they are
            // clamped further down.
            if (
                (fromRow >= -1 && fromRow < dataModel.RowCount) &&
                (fromColumn >= -1 && fromColumn < dataModel.ColumnCount) &&
                (toRow >= -1 && toRow < dataModel.RowCount) &&
                (toColumn >= -1 && toColumn < dataModel.ColumnCount))
            {
                // Shapes are moved before the self-swap test and the argument checks. This call
                // therefore runs even when the method then returns early or throws.
                DrawingContainer.MoveShapes(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                // The test compares only the four start indexes. Any rowCount and columnCount
                // return here when source and destination coincide.
                if (fromRow == toRow && fromColumn == toColumn)
                {
                    //Swap of itself need not be done
                    return;
                }

                // Both from-indexes at -1 would address the entire sheet, which is rejected with a
                // resource-string message.
                if (fromRow == -1 && fromColumn == -1)
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SheetSwapAttemptDetected"));
                }

                // An entire column (fromRow -1) can only be exchanged with another entire column,
                // so toRow must also be -1.
                if (fromRow == -1 && toRow != -1)
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.EntireColumnOverPartialColumnSwapAttemptDetected"));
                }

                // Likewise, an entire row (fromColumn -1) can only be exchanged with another
                // entire row, so toColumn must also be -1.
                if (fromColumn == -1 && toColumn != -1)
                {
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.EntireRowOverPartialRowSwapAttemptDetected"));
                }

                // Adjust range if it would otherwise go outside the model
                if (fromRow != -1)
                {
                    // Shrinks rowCount so that neither block runs past the last model row, taking
                    // the smaller room left after the two starts. Example: RowCount 10, fromRow 7,
                    // toRow 2, rowCount 5 gives 12 > 10, so rowCount becomes Min(3, 8) = 3.
                    // Entire-column swaps (fromRow -1) keep rowCount as passed.
                    if (fromRow + rowCount > dataModel.RowCount || toRow + rowCount > dataModel.RowCount)
                    {
                        rowCount = Math.Min(dataModel.RowCount - fromRow, dataModel.RowCount - toRow);
                    }
                }

                if (fromColumn != -1)
                {
                    if (fromColumn + columnCount > dataModel.ColumnCount || toColumn + columnCount > dataModel.ColumnCount)
                    {
                        // The same clamp for columns. Example: ColumnCount 8, fromColumn 1,
                        // toColumn 6, columnCount 4 gives 10 > 8, so columnCount becomes Min(7, 2)
                        // = 2. Entire-row swaps (fromColumn -1) keep columnCount as passed.
                        columnCount = Math.Min(dataModel.ColumnCount - fromColumn, dataModel.ColumnCount - toColumn);
                    }
                }

                // Scratch holders for the legacy get/set swaps. One side's value is saved here,
                // the other side is copied over it, and the saved value is then written to the
                // other side.
                object tmp, tmp2;
                FarPoint.CalcEngine.Expression tmpexp;
                string tmpnote;
                MergePolicy tmpmergepolicy;
                int tmpsize;
                bool tmpb;
                SortIndicator tmpsortindicator;

                // Options for SwapInternal and Worksheet.Swap. A data-only swap uses one fixed
                // option set and a full swap uses a wider one.
                ManipulationOptions options = dataOnly ? (ManipulationOptions)3 : (ManipulationOptions)0x7ff;
                if (!dataOnly && dataModel is GroupDataModel)
                {
                    // A full swap on a GroupDataModel switches to a third option set. This is the
                    // same value the worksheet retry calls below pass explicitly.
                    options = (ManipulationOptions)0xf0;
                }

                // When the data model is a WorksheetDataModel, the swap goes through its
                // SwapInternal. In that case callsermodelswap also makes later steps skip the
                // data-model IRangeSupport swap, the filter bar swap and the sparkline swap; the
                // code still marks these as finished.
                WorksheetDataModel model = dataModel as WorksheetDataModel;
                bool callsermodelswap = model != null;

                // Holds the outcome of the last worksheet, header or footer swap so that
                // ThrowIfFailed can work from it. It stays default when only SwapInternal ran.
                GrapeCity.Spreadsheet.ActionResult<object> result = default(GrapeCity.Spreadsheet.ActionResult<object>);
            
                // Entire-column swap. The worksheet-level swap just below runs whatever
                // ColumnIndexes holds. Only the component bulk swaps further down require
                // ColumnIndexes to be empty.
                if (fromRow == -1)
                {
                    //columns
                    if (callsermodelswap)
                    {
                        // SwapInternal reports success through its out parameter. On failure, a
                        // full swap retries through Worksheet.Swap with the group option set. A
                        // data-only swap keeps success false and goes on to ThrowIfFailed below.
                        model.SwapInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, out success);
                        if (!success && !dataOnly)
                        {
                            // Worksheet.Swap is given the destination block first and the source
                            // block second. The ActionResult is kept in result and converted to
                            // bool, so a failure leaves the failing result in place for
                            // ThrowIfFailed.
                            success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, (ManipulationOptions)0xf0));
                        }
                    }
                    else
                    {
                        success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, options));
                    }
                
                    if (success)
                    {
                        // Header and footer are swapped only when the step before succeeded.
                        // success ends up reflecting the first call in the chain that failed, and
                        // result holds that call's outcome.
                        success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnHeader.Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, options));
                        if (success)
                        {
                            success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnFooter.Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, options));
                        }
                    }

                    // On failure, ActionExceptions.ThrowIfFailed receives the failing result
                    // before any component model below has been touched.
                    if (!success)
                    {
                        ActionExceptions.ThrowIfFailed(ref result);
                    }

                    //swap axis using model event
                    if (ColumnIndexes.Count == 0)
                    {
                        // Bulk stage: each component that implements IRangeSupport swaps the whole
                        // column range in one call. Row and row count are passed as -1. Its flag
                        // is then set so the per-index and legacy stages can skip it.
                        if (columnHeaderDataModel is IRangeSupport)
                        {
                            (columnHeaderDataModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                            columnfinished = true;
                        }

                        if (ColumnFooterDataModel2 is IRangeSupport)
                        {
                            (ColumnFooterDataModel2 as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                            columnfooterfinished = true;
                        }

                        // Style, filter-bar, span, axis and sparkline components take part only in
                        // a full swap. With dataOnly their flags stay false, and the later
                        // conditions do not look at them in that case.
                        if (!dataOnly)
                        {
                            if (columnHeaderStyleModel is IRangeSupport)
                            {
                                (columnHeaderStyleModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnheaderrowsfinished = true;
                            }

                            // The filter bar is swapped here only when SwapInternal is not in use.
                            // filterbarfinished is set in both cases.
                            if (!callsermodelswap)
                            {
                                FilterBar.SwapRange(fromColumn, toColumn, columnCount);
                            }
                            filterbarfinished = true;

                            if (columnFooterStyleModel is IRangeSupport)
                            {
                                (columnFooterStyleModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnfooterrowsfinished = true;
                            }

                            if (columnHeaderSpanModel is IRangeSupport)
                            {
                                (columnHeaderSpanModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnheaderspanfinished = true;
                            }

                            if (columnFooterSpanModel is IRangeSupport)
                            {
                                (columnFooterSpanModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                columnfooterspanfinished = true;
                            }

                            // An axis model that is a WorksheetAxisModel gets no IMovable call
                            // here but still counts as finished. WorksheetStyleModel is treated
                            // the same way in the style step.
                            if (columnAxisModel is IMovable)
                            {
                                if (!(columnAxisModel is WorksheetAxisModel))
                                {
                                    (columnAxisModel as IMovable).Swap(fromColumn, toColumn, columnCount);
                                }

                                columnmodelfinished = true;
                            }
                        }

                        // With a WorksheetDataModel, the data was already moved by SwapInternal.
                        // The IRangeSupport call is skipped, but modelfinished is still set so no
                        // later stage swaps the data again.
                        if (dataModel is IRangeSupport)
                        {
                            if (!callsermodelswap)
                            {
                                (dataModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                            }

                            modelfinished = true;
                        }

                        if (!dataOnly)
                        {
                            if (styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    (styleModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                }

                                stylemodelfinished = true;
                            }

                            if (spanModel is IRangeSupport)
                            {
                                (spanModel as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                spanmodelfinished = true;
                            }

                            // Sparklines count as finished without a call when SwapInternal was
                            // used. Otherwise the container swaps the range once, guarded by
                            // sparklinefinished.
                            if (callsermodelswap)
                            {
                                sparklinefinished = true;
                            }
                            else if (sparklineContainer is IRangeSupport && !sparklinefinished)
                            {
                                (sparklineContainer as IRangeSupport).Swap(-1, fromColumn, -1, toColumn, -1, columnCount);
                                sparklinefinished = true;
                            }
                        }
                    }

                    // The per-index stage runs when ColumnIndexes was not empty, because no flag
                    // was then set. It also runs when a component needed for this swap lacks
                    // IRangeSupport or IMovable. The style, span, axis and footer-style flags
                    // count only when dataOnly is false.
                    if (!(columnfinished && modelfinished && columnfooterfinished) || (!dataOnly && !(columnheaderrowsfinished && columnheaderspanfinished && columnfooterrowsfinished &&
                        columnfooterspanfinished && columnmodelfinished && stylemodelfinished && spanmodelfinished)))
                    {
                        //cell per call model swap
                        int fullendvindex, fullendmindex, fullendvsindex, fullendmsindex, vi, mi, viinc, viswapstartindex, row;
                        // Chooses the walk order for column pairs. If the source lies left of the
                        // destination, the walk starts at the last column of both blocks and steps
                        // left; otherwise it starts at the first column and steps right.
                        if (fromColumn < toColumn)
                        {
                            // Example: fromColumn 2, toColumn 5, columnCount 3 gives end indexes 4
                            // and 7 and a stop value of 1, so the pairs are (4,7), (3,6), (2,5).
                            // With overlapping blocks the order shapes the result: A B C D at 2..5
                            // swapped with from 2, to 3, count 3 becomes D A B C.
                            fullendvindex = fromColumn + (columnCount - 1);
                            fullendmindex = toColumn + (columnCount - 1);

                            viswapstartindex = fromColumn - 1;
                            viinc = -1;
                        }
                        else
                        {
                            // Example: fromColumn 5, toColumn 2, columnCount 3 starts at (5,2),
                            // steps by +1 and stops when the source index reaches 8. With overlap,
                            // A B C D at 2..5 swapped with from 3, to 2, count 3 becomes B C D A
                            // after the pairwise swaps (3,2), (4,3), (5,4).
                            fullendvindex = fromColumn;
                            fullendmindex = toColumn;

                            viswapstartindex = fromColumn + columnCount;
                            viinc = 1;
                        }

                        // The loop ends on equality, not on a range test, so start, stop and step
                        // must line up exactly. A columnCount of 0 makes the start equal the stop
                        // in both orders, so no pair is visited.
                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                        {
                            // Both positions are passed through GetModelColumnFromViewColumn.
                            // Every swap in this iteration uses the returned pair: vi for the
                            // source side and mi for the destination side.
                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                            // Swaps one column through SwapInternal or Worksheet.Swap, with the
                            // same retry and failure handling as the bulk call. Here
                            // Worksheet.Swap is given the source column first.
                            if (callsermodelswap)
                            {
                                model.SwapInternal(-1, vi, -1, mi, -1, 1, options, out success);
                                if (!success && !dataOnly)
                                {
                                    success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(-1, vi, -1, mi, -1, 1, (ManipulationOptions)0xf0));
                                }
                            }
                            else
                            {
                                success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(-1, vi, -1, mi, -1, 1, options));
                            }

                            if (success)
                            {
                                success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnHeader.Swap(-1, vi, -1, mi, -1, 1, options));
                                if (success)
                                {
                                    success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.ColumnFooter.Swap(-1, vi, -1, mi, -1, 1, options));
                                }
                            }

                            if (!success)
                            {
                                ActionExceptions.ThrowIfFailed(ref result);
                            }

                            // Each component implementing the interface is swapped one column at a
                            // time. The filter bar goes through SwapRange unless SwapInternal is
                            // in use. Sparklines are swapped only while sparklinefinished is still
                            // false.
                            if (columnHeaderDataModel is IRangeSupport)
                            {
                                (columnHeaderDataModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                            }

                            if (ColumnFooterDataModel2 is IRangeSupport)
                            {
                                (ColumnFooterDataModel2 as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                            }

                            if (dataModel is IRangeSupport && !callsermodelswap)
                            {
                                (dataModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                            }

                            if (!dataOnly)
                            {
                                if (columnHeaderStyleModel is IRangeSupport)
                                {
                                    (columnHeaderStyleModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                                }

                                if (!callsermodelswap)
                                {
                                    FilterBar.SwapRange(vi, mi, 1);
                                }

                                if (columnFooterStyleModel is IRangeSupport)
                                {
                                    (columnFooterStyleModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                                }

                                if (columnHeaderSpanModel is IRangeSupport)
                                {
                                    (columnHeaderSpanModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                                }

                                if (columnFooterSpanModel is IRangeSupport)
                                {
                                    (columnFooterSpanModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                                }

                                if (columnAxisModel is IMovable && !(columnAxisModel is WorksheetAxisModel))
                                {
                                    (columnAxisModel as IMovable).Swap(vi, mi, 1);
                                }

                                if (styleModel is IRangeSupport && !(styleModel is WorksheetStyleModel))
                                {
                                    (styleModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                                }

                                if (spanModel is IRangeSupport)
                                {
                                    (spanModel as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                                }

                                if (!callsermodelswap && sparklineContainer is IRangeSupport && !sparklinefinished)
                                {
                                    (sparklineContainer as IRangeSupport).Swap(-1, vi, -1, mi, -1, 1);
                                }
                            }
                        }

                        // After the walk, each flag is recomputed from whether the component
                        // implements the interface, because the loop has just covered those
                        // components. A false flag now means the component still needs the
                        // getter/setter swaps of the legacy stage.
                        columnfinished = columnHeaderDataModel is IRangeSupport;
                        columnfooterfinished = ColumnFooterDataModel2 is IRangeSupport;
                        modelfinished = dataModel is IRangeSupport;

                        if (!dataOnly)
                        {
                            columnheaderrowsfinished = columnHeaderStyleModel is IRangeSupport;
                            filterbarfinished = true; // always finished.
                            columnfooterrowsfinished = columnFooterStyleModel is IRangeSupport;
                            columnheaderspanfinished = columnHeaderSpanModel is IRangeSupport;
                            columnfooterspanfinished = columnFooterSpanModel is IRangeSupport;
                            columnmodelfinished = columnAxisModel is IMovable;
                            stylemodelfinished = styleModel is IRangeSupport;
                            spanmodelfinished = spanModel is IRangeSupport;
                            sparklinefinished = sparklineContainer is IRangeSupport;
                        }
                        
                        // Legacy stage. It is reached when some required component implements
                        // neither interface. It walks the same pairs in the same order and
                        // exchanges data through individual getters and setters.
                        if (!(columnfinished && modelfinished && columnfooterfinished) || (!dataOnly && !(columnheaderrowsfinished && columnheaderspanfinished && columnfooterrowsfinished &&
                            columnfooterspanfinished && columnmodelfinished && stylemodelfinished && spanmodelfinished)))
                        {
                            #region OldAPICalls
                            // Column-header data without IRangeSupport: for each pair, the
                            // column-level expression is exchanged first, then every header cell.
                            if (!columnfinished)
                            {
                                for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                {
                                    vi = GetModelColumnFromViewColumn(fullendvsindex);
                                    mi = GetModelColumnFromViewColumn(fullendmsindex);

                                    // Row index -1 addresses the expression of the whole header
                                    // column. It is exchanged before the per-cell expressions.
                                    if (columnHeaderDataModel is IExpressionSupport)
                                    {
                                        tmpexp = (columnHeaderDataModel as IExpressionSupport).GetExpression(-1, mi);
                                        (columnHeaderDataModel as IExpressionSupport).SetExpression(-1, mi, (columnHeaderDataModel as IExpressionSupport).GetExpression(-1, vi));
                                        (columnHeaderDataModel as IExpressionSupport).SetExpression(-1, vi, tmpexp);
                                    }

                                    // For each header row, notes, tags and cell expressions are
                                    // exchanged unconditionally. Values come afterwards and are
                                    // subject to an editor check.
                                    for (row = 0; row < columnHeaderDataModel.RowCount; row++)
                                    {
                                        tmpnote = columnHeaderDataModel.GetNote(row, mi);
                                        columnHeaderDataModel.SetNote(row, mi, columnHeaderDataModel.GetNote(row, vi));
                                        columnHeaderDataModel.SetNote(row, vi, tmpnote);

                                        tmp = columnHeaderDataModel.GetTag(row, mi);
                                        columnHeaderDataModel.SetTag(row, mi, columnHeaderDataModel.GetTag(row, vi));
                                        columnHeaderDataModel.SetTag(row, vi, tmp);

                                        if (columnHeaderDataModel is IExpressionSupport)
                                        {
                                            tmpexp = (columnHeaderDataModel as IExpressionSupport).GetExpression(row, mi);
                                            (columnHeaderDataModel as IExpressionSupport).SetExpression(row, mi, (columnHeaderDataModel as IExpressionSupport).GetExpression(row, vi));
                                            (columnHeaderDataModel as IExpressionSupport).SetExpression(row, vi, tmpexp);
                                        }

                                        // Both values are read before either is written, so the
                                        // second write still sees the original value of its cell.
                                        tmp = columnHeaderDataModel.GetValue(row, vi);
                                        tmp2 = columnHeaderDataModel.GetValue(row, mi);

                                        // AltRowCount is used as the divisor here, so it must not
                                        // be zero. Only the header's composite info is used for the
                                        // editor check.
                                        columnHeaderStyleModel.GetCompositeInfo(row, mi, row % columnHeaderStyleModel.AltRowCount, toInfo);
                                        // A value is written into its new cell only if that cell
                                        // has no editor, or if its editor accepts the value. The
                                        // editor comes from the composite style at the
                                        // destination. A rejected value leaves the destination's
                                        // existing value in place.
                                        editor = toInfo.Editor;
                                        if (editor == null || editor.IsValid(tmp))
                                        {
                                            //swap was before we used index setter to set
                                            //Need now to catch ex if mergin is on
                                            try
                                            {
                                                // Exceptions from SetValue are discarded. A failing
                                                // write leaves that cell as it was, and the swap
                                                // continues with the next cell.
                                                columnHeaderDataModel.SetValue(row, mi, tmp);
                                            }
                                            catch { }
                                        }

                                        // The reverse write checks tmp2 against the editor found
                                        // at the source cell. The shared toInfo buffer is
                                        // overwritten by this second lookup.
                                        columnHeaderStyleModel.GetCompositeInfo(row, vi, row % columnHeaderStyleModel.AltRowCount, toInfo);
                                        editor = toInfo.Editor;
                                        if (editor == null || editor.IsValid(tmp2))
                                        {
                                            //swap was before we used index setter to set
                                            //Need now to catch ex if mergin is on
                                            try
                                            {
                                                columnHeaderDataModel.SetValue(row, vi, tmp2);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }

                            // The footer gets the same legacy steps as the header, applied to
                            // ColumnFooterDataModel2. columnFooterStyleModel supplies the editors
                            // and the alternating-row count.
                            if (!columnfooterfinished)
                            {
                                for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                {
                                    vi = GetModelColumnFromViewColumn(fullendvsindex);
                                    mi = GetModelColumnFromViewColumn(fullendmsindex);

                                    if (ColumnFooterDataModel2 is IExpressionSupport)
                                    {
                                        tmpexp = (ColumnFooterDataModel2 as IExpressionSupport).GetExpression(-1, mi);
                                        (ColumnFooterDataModel2 as IExpressionSupport).SetExpression(-1, mi, (ColumnFooterDataModel2 as IExpressionSupport).GetExpression(-1, vi));
                                        (ColumnFooterDataModel2 as IExpressionSupport).SetExpression(-1, vi, tmpexp);
                                    }

                                    for (row = 0; row < ColumnFooterDataModel2.RowCount; row++)
                                    {
                                        tmpnote = ColumnFooterDataModel2.GetNote(row, mi);
                                        ColumnFooterDataModel2.SetNote(row, mi, ColumnFooterDataModel2.GetNote(row, vi));
                                        ColumnFooterDataModel2.SetNote(row, vi, tmpnote);

                                        tmp = ColumnFooterDataModel2.GetTag(row, mi);
                                        ColumnFooterDataModel2.SetTag(row, mi, ColumnFooterDataModel2.GetTag(row, vi));
                                        ColumnFooterDataModel2.SetTag(row, vi, tmp);

                                        if (ColumnFooterDataModel2 is IExpressionSupport)
                                        {
                                            tmpexp = (ColumnFooterDataModel2 as IExpressionSupport).GetExpression(row, mi);
                                            (ColumnFooterDataModel2 as IExpressionSupport).SetExpression(row, mi, (ColumnFooterDataModel2 as IExpressionSupport).GetExpression(row, vi));
                                            (ColumnFooterDataModel2 as IExpressionSupport).SetExpression(row, vi, tmpexp);
                                        }

                                        tmp = ColumnFooterDataModel2.GetValue(row, vi);
                                        tmp2 = ColumnFooterDataModel2.GetValue(row, mi);
                                        // The alternating-row argument is the footer row number
                                        // modulo the footer style's AltRowCount. For example, row
                                        // 5 with AltRowCount 2 gives 1.
                                        columnFooterStyleModel.GetCompositeInfo(row, mi, row % columnFooterStyleModel.AltRowCount, toInfo);
                                        editor = toInfo.Editor;
                                        if (editor == null || editor.IsValid(tmp))
                                        {
                                            //swap was before we used index setter to set
                                            //Need now to catch ex if mergin is on
                                            try
                                            {
                                                ColumnFooterDataModel2.SetValue(row, mi, tmp);
                                            }
                                            catch { }
                                        }

                                        columnFooterStyleModel.GetCompositeInfo(row, vi, row % columnFooterStyleModel.AltRowCount, toInfo);
                                        editor = toInfo.Editor;
                                        if (editor == null || editor.IsValid(tmp2))
                                        {
                                            //swap was before we used index setter to set
                                            //Need now to catch ex if mergin is on
                                            try
                                            {
                                                ColumnFooterDataModel2.SetValue(row, vi, tmp2);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }

                            // For a GroupDataModel, the legacy swaps run with grouping suspended.
                            // The earlier groupsDirty and SuspendGrouping values are saved so that
                            // the finally block can restore them.
                            GroupDataModel ss = dataModel as GroupDataModel;
                            bool dss = false;
                            bool iss = false;
                            if (ss != null)
                            {
                                dss = ss.groupsDirty;
                                iss = ss.SuspendGrouping;
                                ss.SuspendGrouping = true;
                            }

                            // The try guarantees that the saved grouping state is put back even if
                            // a swap below throws.
                            try
                            {
                                if (!modelfinished)
                                {
                                    for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                    {
                                        vi = GetModelColumnFromViewColumn(fullendvsindex);
                                        mi = GetModelColumnFromViewColumn(fullendmsindex);

                                        if (dataModel is IExpressionSupport)
                                        {
                                            tmpexp = (dataModel as IExpressionSupport).GetExpression(-1, mi);
                                            (dataModel as IExpressionSupport).SetExpression(-1, mi, (dataModel as IExpressionSupport).GetExpression(-1, vi));
                                            (dataModel as IExpressionSupport).SetExpression(-1, vi, tmpexp);
                                        }

                                        // Every model row of the two columns is visited, covering
                                        // notes, tags, expressions and finally values.
                                        for (row = 0; row < dataModel.RowCount; row++)
                                        {
                                            tmpnote = dataModel.GetNote(row, mi);
                                            dataModel.SetNote(row, mi, dataModel.GetNote(row, vi));
                                            dataModel.SetNote(row, vi, tmpnote);

                                            tmp = dataModel.GetTag(row, mi);
                                            dataModel.SetTag(row, mi, dataModel.GetTag(row, vi));
                                            dataModel.SetTag(row, vi, tmp);

                                            if (dataModel is IExpressionSupport)
                                            {
                                                tmpexp = (dataModel as IExpressionSupport).GetExpression(row, mi);
                                                (dataModel as IExpressionSupport).SetExpression(row, mi, (dataModel as IExpressionSupport).GetExpression(row, vi));
                                                (dataModel as IExpressionSupport).SetExpression(row, vi, tmpexp);
                                            }

                                            tmp = dataModel.GetValue(row, vi);
                                            tmp2 = dataModel.GetValue(row, mi);
                                            // For the data area, the alternating-row index is
                                            // taken from GetViewRowFromModelRow(row). The header
                                            // and footer loops use the row number directly.
                                            styleModel.GetCompositeInfo(row, mi, GetViewRowFromModelRow(row) % styleModel.AltRowCount, toInfo);
                                            editor = toInfo.Editor;
                                            if (editor == null || editor.IsValid(tmp))
                                            {
                                                //swap was before we used index setter to set
                                                //Need now to catch ex if mergin is on
                                                try
                                                {
                                                    dataModel.SetValue(row, mi, tmp);
                                                }
                                                catch { }
                                            }

                                            styleModel.GetCompositeInfo(row, vi, GetViewRowFromModelRow(row) % styleModel.AltRowCount, toInfo);
                                            editor = toInfo.Editor;
                                            if (editor == null || editor.IsValid(tmp2))
                                            {
                                                //swap was before we used index setter to set
                                                //Need now to catch ex if mergin is on
                                                try
                                                {
                                                    dataModel.SetValue(row, vi, tmp2);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }

                                if (!dataOnly)
                                {
                                    // Column-header styles without IRangeSupport: direct (not
                                    // composite) style info is exchanged. This happens first for
                                    // the whole column at row -1, then cell by cell. Both buffers
                                    // are filled before either write.
                                    if (!columnheaderrowsfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            columnHeaderStyleModel.GetDirectInfo(-1, vi, toInfo);
                                            columnHeaderStyleModel.GetDirectInfo(-1, mi, fromInfo);
                                            columnHeaderStyleModel.SetDirectInfo(-1, mi, toInfo);
                                            columnHeaderStyleModel.SetDirectInfo(-1, vi, fromInfo);

                                            for (row = 0; row < columnHeaderDataModel.RowCount; row++)
                                            {
                                                columnHeaderStyleModel.GetDirectInfo(row, vi, toInfo);
                                                columnHeaderStyleModel.GetDirectInfo(row, mi, fromInfo);
                                                columnHeaderStyleModel.SetDirectInfo(row, mi, toInfo);
                                                columnHeaderStyleModel.SetDirectInfo(row, vi, fromInfo);
                                            }
                                        }
                                    }

                                    if (!filterbarfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            FilterBarInnerStyleModel.GetDirectInfo(0, vi, toInfo);
                                            FilterBarInnerStyleModel.GetDirectInfo(0, mi, fromInfo);
                                            FilterBarInnerStyleModel.SetDirectInfo(0, mi, toInfo);
                                            FilterBarInnerStyleModel.SetDirectInfo(0, vi, fromInfo);
                                        }
                                    }

                                    if (!columnfooterrowsfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            columnFooterStyleModel.GetDirectInfo(-1, vi, toInfo);
                                            columnFooterStyleModel.GetDirectInfo(-1, mi, fromInfo);
                                            columnFooterStyleModel.SetDirectInfo(-1, mi, toInfo);
                                            columnFooterStyleModel.SetDirectInfo(-1, vi, fromInfo);

                                            for (row = 0; row < ColumnFooterDataModel2.RowCount; row++)
                                            {
                                                columnFooterStyleModel.GetDirectInfo(row, vi, toInfo);
                                                columnFooterStyleModel.GetDirectInfo(row, mi, fromInfo);
                                                columnFooterStyleModel.SetDirectInfo(row, mi, toInfo);
                                                columnFooterStyleModel.SetDirectInfo(row, vi, fromInfo);
                                            }
                                        }
                                    }

                                    // Axis model without IMovable: each column property is
                                    // exchanged through its own getter and setter. The properties
                                    // are merge policy, page break, resizable, size, sort
                                    // indicator, tag and visibility.
                                    if (!columnmodelfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            tmpmergepolicy = columnAxisModel.GetMergePolicy(mi);
                                            columnAxisModel.SetMergePolicy(mi, columnAxisModel.GetMergePolicy(vi));
                                            columnAxisModel.SetMergePolicy(vi, tmpmergepolicy);

                                            tmpb = columnAxisModel.GetPageBreak(mi);
                                            columnAxisModel.SetPageBreak(mi, columnAxisModel.GetPageBreak(vi));
                                            columnAxisModel.SetPageBreak(vi, tmpb);

                                            tmpb = columnAxisModel.GetResizable(mi);
                                            columnAxisModel.SetResizable(mi, columnAxisModel.GetResizable(vi));
                                            columnAxisModel.SetResizable(vi, tmpb);

                                            tmpsize = columnAxisModel.GetSize(mi);
                                            columnAxisModel.SetSize(mi, columnAxisModel.GetSize(vi));
                                            columnAxisModel.SetSize(vi, tmpsize);

                                            tmpsortindicator = columnAxisModel.GetSortIndicator(mi);
                                            columnAxisModel.SetSortIndicator(mi, columnAxisModel.GetSortIndicator(vi));
                                            columnAxisModel.SetSortIndicator(vi, tmpsortindicator);

                                            tmp = columnAxisModel.GetTag(mi);
                                            columnAxisModel.SetTag(mi, columnAxisModel.GetTag(vi));
                                            columnAxisModel.SetTag(vi, tmp);

                                            tmpb = columnAxisModel.GetVisible(mi);
                                            columnAxisModel.SetVisible(mi, columnAxisModel.GetVisible(vi));
                                            columnAxisModel.SetVisible(vi, tmpb);

                                            // Records that the legacy loop swapped axis settings.
                                            // This stops the closing step from also moving
                                            // CachedLinearRangeAxisManager.
                                            axisswapped = true;
                                        }
                                    }

                                    if (!columnheaderspanfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            for (row = 0; row < columnHeaderDataModel.RowCount; row++)
                                            {
                                                // Spans are exchanged by looking up the span at each
                                                // cell and removing both. Each span is then re-added
                                                // at the partner cell with its own RowCount and
                                                // ColumnCount.
                                                matoldinterval = columnHeaderSpanModel.Find(row, vi);
                                                matnewinterval = columnHeaderSpanModel.Find(row, mi);

                                                columnHeaderSpanModel.Remove(row, mi);
                                                columnHeaderSpanModel.Remove(row, vi);

                                                //check we removed the right one
                                                if (matoldinterval != null && matoldinterval.Row == row && matoldinterval.Column == vi)
                                                {
                                                    // A span is re-added only if it is anchored exactly
                                                    // at the looked-up cell. Example: a 2-by-3 span
                                                    // anchored at (row, vi) becomes a 2-by-3 span
                                                    // anchored at (row, mi). A span found there but
                                                    // anchored at another cell is not added back.
                                                    columnHeaderSpanModel.Add(row, mi, matoldinterval.RowCount, matoldinterval.ColumnCount);
                                                }

                                                if (matnewinterval != null && matnewinterval.Row == row && matnewinterval.Column == mi)
                                                {
                                                    columnHeaderSpanModel.Add(row, vi, matnewinterval.RowCount, matnewinterval.ColumnCount);
                                                }
                                            }
                                        }
                                    }

                                    if (!columnfooterspanfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            for (row = 0; row < ColumnFooterDataModel2.RowCount; row++)
                                            {
                                                matoldinterval = columnFooterSpanModel.Find(row, vi);
                                                matnewinterval = columnFooterSpanModel.Find(row, mi);

                                                // Footer spans follow the header rule: find both,
                                                // remove both, then re-add each at the partner cell
                                                // only when anchored exactly at the looked-up cell.
                                                columnFooterSpanModel.Remove(row, mi);
                                                columnFooterSpanModel.Remove(row, vi);

                                                //check we removed the right one
                                                if (matoldinterval != null && matoldinterval.Row == row && matoldinterval.Column == vi)
                                                {
                                                    columnFooterSpanModel.Add(row, mi, matoldinterval.RowCount, matoldinterval.ColumnCount);
                                                }

                                                if (matnewinterval != null && matnewinterval.Row == row && matnewinterval.Column == mi)
                                                {
                                                    columnFooterSpanModel.Add(row, vi, matnewinterval.RowCount, matnewinterval.ColumnCount);
                                                }
                                            }
                                        }
                                    }

                                    // Data-area styles without IRangeSupport use the same
                                    // direct-info exchange as the header. It covers the column
                                    // level at row -1 and then every model row.
                                    if (!stylemodelfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            styleModel.GetDirectInfo(-1, vi, toInfo);
                                            styleModel.GetDirectInfo(-1, mi, fromInfo);
                                            styleModel.SetDirectInfo(-1, mi, toInfo);
                                            styleModel.SetDirectInfo(-1, vi, fromInfo);

                                            for (row = 0; row < dataModel.RowCount; row++)
                                            {
                                                styleModel.GetDirectInfo(row, vi, toInfo);
                                                styleModel.GetDirectInfo(row, mi, fromInfo);
                                                styleModel.SetDirectInfo(row, mi, toInfo);
                                                styleModel.SetDirectInfo(row, vi, fromInfo);
                                            }
                                        }
                                    }

                                    // Data-area spans without IRangeSupport are handled cell by
                                    // cell over every model row, with the same find, remove and
                                    // re-add rule.
                                    if (!spanmodelfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelColumnFromViewColumn(fullendvsindex);
                                            mi = GetModelColumnFromViewColumn(fullendmsindex);

                                            for (row = 0; row < dataModel.RowCount; row++)
                                            {
                                                matoldinterval = spanModel.Find(row, vi);
                                                matnewinterval = spanModel.Find(row, mi);

                                                spanModel.Remove(row, mi);
                                                spanModel.Remove(row, vi);
                                                //check we removed the right one
                                                if (matoldinterval != null && matoldinterval.Row == row && matoldinterval.Column == vi)
                                                {
                                                    spanModel.Add(row, mi, matoldinterval.RowCount, matoldinterval.ColumnCount);
                                                }

                                                if (matnewinterval != null && matnewinterval.Row == row && matnewinterval.Column == mi)
                                                {
                                                    spanModel.Add(row, vi, matnewinterval.RowCount, matnewinterval.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores SuspendGrouping first. If groupsDirty is set at that
                                // point, the model regroups with its current SortInfo and
                                // GroupComparer. groupsDirty is then reset to its value from
                                // before the swap.
                                if (ss != null)
                                {
                                    ss.SuspendGrouping = iss;
                                    if (ss.groupsDirty)
                                    {
                                        ss.Group(ss.SortInfo, ss.GroupComparer);
                                    }
                                    ss.groupsDirty = dss;
                                }
                            }
                            #endregion
                        }
                    }
                }
                else if (fromColumn == -1)
                {
                    //rows       
                    if (RowIndexes.Count == 0)
                    {
                        // Entire-row swap. Unlike the column branch, the worksheet and row-header
                        // swaps sit inside the RowIndexes check. With a non-empty RowIndexes, the
                        // per-index loop does all of the swapping.
                        if (callsermodelswap)
                        {
                            model.SwapInternal(fromRow, -1, toRow, -1, rowCount, -1, options, out success);
                            if (!success && !dataOnly)
                            {
                                success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, -1, fromRow, -1, rowCount, -1, (ManipulationOptions)0xf0));
                            }
                        }
                        else
                        {
                            success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, -1, fromRow, -1, rowCount, -1, options));
                        }

                        if (success)
                        {
                            // Rows have a row header to swap alongside the worksheet and no
                            // footer. The header swap runs only after the worksheet swap
                            // succeeded.
                            success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.RowHeader.Swap(toRow, -1, fromRow, -1, rowCount, -1, options));
                        }

                        if (!success)
                        {
                            ActionExceptions.ThrowIfFailed(ref result);
                        }

                        //swap axis using model event
                        if (rowHeaderDataModel is IRangeSupport)
                        {
                            (rowHeaderDataModel as IRangeSupport).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                            // rowsfinished tracks the row-header data model, as columnfinished
                            // does for the column header.
                            rowsfinished = true;
                        }

                        if (dataModel is IRangeSupport)
                        {
                            if (!callsermodelswap)
                            {
                                (dataModel as IRangeSupport).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                            }
                            modelfinished = true;
                        }

                        if (!dataOnly)
                        {
                            if (rowHeaderStyleModel is IRangeSupport)
                            {
                                (rowHeaderStyleModel as IRangeSupport).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                rowheadercolumnsfinished = true;
                            }

                            if (rowHeaderSpanModel is IRangeSupport)
                            {
                                (rowHeaderSpanModel as IRangeSupport).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                rowheaderspanfinished = true;
                            }

                            // A WorksheetAxisModel gets no IMovable call but still counts as
                            // finished. The same applies to WorksheetStyleModel just below.
                            if (rowAxisModel is IMovable)
                            {
                                if (!(rowAxisModel is WorksheetAxisModel))
                                {
                                    (rowAxisModel as IMovable).Swap(fromRow, toRow, rowCount);
                                }
                                rowmodelfinished = true;
                            }

                            if (styleModel is IRangeSupport)
                            {
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    (styleModel as IRangeSupport).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                }

                                stylemodelfinished = true;
                            }

                            if (spanModel is IRangeSupport)
                            {
                                (spanModel as IRangeSupport).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                spanmodelfinished = true;
                            }

                            if (callsermodelswap)
                            {
                                sparklinefinished = true;
                            }
                            else if (sparklineContainer is IRangeSupport && !sparklinefinished)
                            {
                                (sparklineContainer as IRangeSupport).Swap(fromRow, -1, toRow, -1, rowCount, -1);
                                sparklinefinished = true;
                            }
                        }
                    }

                    // The per-index row stage runs when RowIndexes was not empty, or when a
                    // required component lacks IRangeSupport or IMovable. The style, span and axis
                    // flags count only when dataOnly is false.
                    if (!(rowsfinished && modelfinished) || (!dataOnly && !(rowheadercolumnsfinished && rowheaderspanfinished && rowmodelfinished && stylemodelfinished && spanmodelfinished)))
                    {
                        //cell per call model swap
                        int fullendvindex, fullendmindex, fullendvsindex, fullendmsindex, vi, mi, viswapstartindex, viinc, column;
                        // Example: fromRow 1, toRow 4, rowCount 2 walks (2,5) and then (1,4),
                        // stopping when the source index reaches 0. With fromRow 4, toRow 1 it
                        // walks (4,1) and then (5,2), stopping at 6.
                        if (fromRow < toRow)
                        {
                            fullendvindex = fromRow + (rowCount - 1);
                            fullendmindex = toRow + (rowCount - 1);

                            viswapstartindex = fromRow - 1;
                            viinc = -1;
                        }
                        else
                        {
                            fullendvindex = fromRow;
                            fullendmindex = toRow;

                            viswapstartindex = fromRow + rowCount;
                            viinc = 1;
                        }

                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                        {
                            // Both row positions are passed through GetModelRowFromViewRow. Every
                            // swap in this iteration works on the returned pair.
                            vi = GetModelRowFromViewRow(fullendvsindex);
                            mi = GetModelRowFromViewRow(fullendmsindex);

                            if (callsermodelswap)
                            {
                                // Row swaps pass -1 as column and column count. On failure, a full
                                // swap retries just this one row pair through Worksheet.Swap.
                                model.SwapInternal(vi, -1, mi, -1, 1, -1, options, out success);
                                if (!success && !dataOnly)
                                {
                                    success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(vi, -1, mi, -1, 1, -1, (ManipulationOptions)0xf0));
                                }
                            }
                            else
                            {
                                success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(vi, -1, mi, -1, 1, -1, options));
                            }

                            if (success)
                            {
                                // The row header is swapped only after the worksheet swap for this
                                // pair succeeded. A failure of either call reaches ThrowIfFailed.
                                success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)Worksheet.RowHeader.Swap(vi, -1, mi, -1, 1, -1, options));
                            }

                            if (!success)
                            {
                                ActionExceptions.ThrowIfFailed(ref result);
                            }

                            if (rowHeaderDataModel is IRangeSupport)
                            {
                                (rowHeaderDataModel as IRangeSupport).Swap(vi, -1, mi, -1, 1, -1);
                            }

                            if (dataModel is IRangeSupport && !callsermodelswap)
                            {
                                (dataModel as IRangeSupport).Swap(vi, -1, mi, -1, 1, -1);
                            }

                            if (!dataOnly)
                            {
                                if (rowHeaderStyleModel is IRangeSupport)
                                {
                                    (rowHeaderStyleModel as IRangeSupport).Swap(vi, -1, mi, -1, 1, -1);
                                }

                                if (rowHeaderSpanModel is IRangeSupport)
                                {
                                    (rowHeaderSpanModel as IRangeSupport).Swap(vi, -1, mi, -1, 1, -1);
                                }

                                if (rowAxisModel is IMovable && !(rowAxisModel is WorksheetAxisModel))
                                {
                                    (rowAxisModel as IMovable).Swap(vi, mi, 1);
                                }

                                if (styleModel is IRangeSupport && !(styleModel is WorksheetStyleModel))
                                {
                                    (styleModel as IRangeSupport).Swap(vi, -1, mi, -1, 1, -1);
                                }

                                if (spanModel is IRangeSupport)
                                {
                                    (spanModel as IRangeSupport).Swap(vi, -1, mi, -1, 1, -1);
                                }

                                if (!callsermodelswap && sparklineContainer is IRangeSupport && !sparklinefinished)
                                {
                                    (sparklineContainer as IRangeSupport).Swap(vi, -1, mi, -1, 1, -1);
                                }
                            }
                        }

                        // Flags are recomputed from interface support after the walk. A false
                        // value sends the component to the legacy getter/setter stage.
                        rowsfinished = rowHeaderDataModel is IRangeSupport;
                        modelfinished = dataModel is IRangeSupport;

                        if (!dataOnly)
                        {
                            rowheadercolumnsfinished = rowHeaderStyleModel is IRangeSupport;
                            rowheaderspanfinished = rowHeaderSpanModel is IRangeSupport;
                            rowmodelfinished = rowAxisModel is IMovable;
                            stylemodelfinished = styleModel is IRangeSupport;
                            spanmodelfinished = spanModel is IRangeSupport;
                            sparklinefinished = sparklineContainer is IRangeSupport;
                        }
                        
                        // Legacy row stage. It uses the same pair order and the same walk
                        // variables as the per-index loop above.
                        if (!(rowsfinished && modelfinished) || (!dataOnly && !(rowheadercolumnsfinished && rowheaderspanfinished && rowmodelfinished && stylemodelfinished && spanmodelfinished)))
                        {
                            #region OldAPICalls
                            //do legacy way
                            if (!rowsfinished)
                            {
                                for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                {
                                    vi = GetModelRowFromViewRow(fullendvsindex);
                                    mi = GetModelRowFromViewRow(fullendmsindex);

                                    if (rowHeaderDataModel is IExpressionSupport)
                                    {
                                        // Column -1 addresses the expression of the whole
                                        // row-header row. It is exchanged before the per-cell
                                        // expressions.
                                        tmpexp = (rowHeaderDataModel as IExpressionSupport).GetExpression(mi, -1);
                                        (rowHeaderDataModel as IExpressionSupport).SetExpression(mi, -1, (rowHeaderDataModel as IExpressionSupport).GetExpression(vi, -1));
                                        (rowHeaderDataModel as IExpressionSupport).SetExpression(vi, -1, tmpexp);
                                    }

                                    for (column = 0; column < rowHeaderDataModel.ColumnCount; column++)
                                    {
                                        tmpnote = rowHeaderDataModel.GetNote(mi, column);
                                        rowHeaderDataModel.SetNote(mi, column, rowHeaderDataModel.GetNote(vi, column));
                                        rowHeaderDataModel.SetNote(vi, column, tmpnote);

                                        tmp = rowHeaderDataModel.GetTag(mi, column);
                                        rowHeaderDataModel.SetTag(mi, column, rowHeaderDataModel.GetTag(vi, column));
                                        rowHeaderDataModel.SetTag(vi, column, tmp);

                                        if (rowHeaderDataModel is IExpressionSupport)
                                        {
                                            tmpexp = (rowHeaderDataModel as IExpressionSupport).GetExpression(mi, column);
                                            (rowHeaderDataModel as IExpressionSupport).SetExpression(mi, column, (rowHeaderDataModel as IExpressionSupport).GetExpression(vi, column));
                                            (rowHeaderDataModel as IExpressionSupport).SetExpression(vi, column, tmpexp);
                                        }

                                        tmp = rowHeaderDataModel.GetValue(vi, column);
                                        tmp2 = rowHeaderDataModel.GetValue(mi, column);
                                        // toRow + fullendvsindex - fromRow equals the
                                        // destination's view row, because both walk indexes move
                                        // by the same step from a fixed offset. Example: fromRow
                                        // 2, toRow 6 and view row 3 give 7, so with AltRowCount 2
                                        // the destination editor comes from alternating index 1.
                                        rowHeaderStyleModel.GetCompositeInfo(mi, column, (toRow + fullendvsindex - fromRow) % rowHeaderStyleModel.AltRowCount, toInfo);
                                        editor = toInfo.Editor;
                                        if (editor == null || editor.IsValid(tmp))
                                        {
                                            //swap was before we used index setter to set
                                            //Need now to catch ex if mergin is on
                                            try
                                            {
                                                rowHeaderDataModel.SetValue(mi, column, tmp);
                                            }
                                            catch { }
                                        }

                                        // The source side uses its own view row, fullendvsindex,
                                        // modulo AltRowCount. Each editor check therefore follows
                                        // the view position of the cell being written.
                                        rowHeaderStyleModel.GetCompositeInfo(vi, column, fullendvsindex % rowHeaderStyleModel.AltRowCount, toInfo);
                                        editor = toInfo.Editor;
                                        if (editor == null || editor.IsValid(tmp2))
                                        {
                                            //swap was before we used index setter to set
                                            //Need now to catch ex if mergin is on
                                            try
                                            {
                                                rowHeaderDataModel.SetValue(vi, column, tmp2);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                            }

                            // Grouping is suspended around the legacy data and style work, and the
                            // saved state is restored in the finally block below.
                            GroupDataModel ss = dataModel as GroupDataModel;
                            bool dss = false;
                            bool iss = false;

                            if (ss != null)
                            {
                                dss = ss.groupsDirty;
                                iss = ss.SuspendGrouping;
                                ss.SuspendGrouping = true;
                            }

                            try
                            {
                                if (!modelfinished)
                                {
                                    for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                    {
                                        vi = GetModelRowFromViewRow(fullendvsindex);
                                        mi = GetModelRowFromViewRow(fullendmsindex);

                                        if (dataModel is IExpressionSupport)
                                        {
                                            tmpexp = (dataModel as IExpressionSupport).GetExpression(mi, -1);
                                            (dataModel as IExpressionSupport).SetExpression(mi, -1, (dataModel as IExpressionSupport).GetExpression(vi, -1));
                                            (dataModel as IExpressionSupport).SetExpression(vi, -1, tmpexp);
                                        }

                                        // Every column of the two model rows has its notes, tags
                                        // and expressions exchanged. Values follow under the
                                        // editor check.
                                        for (column = 0; column < dataModel.ColumnCount; column++)
                                        {
                                            tmpnote = dataModel.GetNote(mi, column);
                                            dataModel.SetNote(mi, column, dataModel.GetNote(vi, column));
                                            dataModel.SetNote(vi, column, tmpnote);

                                            tmp = dataModel.GetTag(mi, column);
                                            dataModel.SetTag(mi, column, dataModel.GetTag(vi, column));
                                            dataModel.SetTag(vi, column, tmp);

                                            if (dataModel is IExpressionSupport)
                                            {
                                                tmpexp = (dataModel as IExpressionSupport).GetExpression(mi, column);
                                                (dataModel as IExpressionSupport).SetExpression(mi, column, (dataModel as IExpressionSupport).GetExpression(vi, column));
                                                (dataModel as IExpressionSupport).SetExpression(vi, column, tmpexp);
                                            }

                                            tmp = dataModel.GetValue(vi, column);
                                            tmp2 = dataModel.GetValue(mi, column);
                                            // The data-area editor check uses the same view-based
                                            // alternating index as the row header, read from
                                            // styleModel.
                                            styleModel.GetCompositeInfo(mi, column, (toRow + fullendvsindex - fromRow) % styleModel.AltRowCount, toInfo);
                                            editor = toInfo.Editor;
                                            if (editor == null || editor.IsValid(tmp))
                                            {
                                                //swap was before we used index setter to set
                                                //Need now to catch ex if mergin is on
                                                try
                                                {
                                                    dataModel.SetValue(mi, column, tmp);
                                                }
                                                catch { }
                                            }

                                            styleModel.GetCompositeInfo(vi, column, fullendvsindex % styleModel.AltRowCount, toInfo);
                                            editor = toInfo.Editor;
                                            if (editor == null || editor.IsValid(tmp2))
                                            {
                                                //swap was before we used index setter to set
                                                //Need now to catch ex if mergin is on
                                                try
                                                {
                                                    dataModel.SetValue(vi, column, tmp2);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }

                                if (!dataOnly)
                                {
                                    if (!rowheadercolumnsfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelRowFromViewRow(fullendvsindex);
                                            mi = GetModelRowFromViewRow(fullendmsindex);

                                            // The row-level direct style at column -1 is exchanged
                                            // before the per-cell styles of each row-header
                                            // column.
                                            rowHeaderStyleModel.GetDirectInfo(vi, -1, toInfo);
                                            rowHeaderStyleModel.GetDirectInfo(mi, -1, fromInfo);
                                            rowHeaderStyleModel.SetDirectInfo(mi, -1, toInfo);
                                            rowHeaderStyleModel.SetDirectInfo(vi, -1, fromInfo);

                                            for (column = 0; column < rowHeaderDataModel.ColumnCount; column++)
                                            {
                                                rowHeaderStyleModel.GetDirectInfo(vi, column, toInfo);
                                                rowHeaderStyleModel.GetDirectInfo(mi, column, fromInfo);
                                                rowHeaderStyleModel.SetDirectInfo(mi, column, toInfo);
                                                rowHeaderStyleModel.SetDirectInfo(vi, column, fromInfo);
                                            }
                                        }
                                    }

                                    // Row axis without IMovable: size, visibility, page break and
                                    // the other row properties are exchanged one by one.
                                    // axisswapped is set afterwards.
                                    if (!rowmodelfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelRowFromViewRow(fullendvsindex);
                                            mi = GetModelRowFromViewRow(fullendmsindex);

                                            tmpmergepolicy = rowAxisModel.GetMergePolicy(mi);
                                            rowAxisModel.SetMergePolicy(mi, rowAxisModel.GetMergePolicy(vi));
                                            rowAxisModel.SetMergePolicy(vi, tmpmergepolicy);

                                            tmpb = rowAxisModel.GetPageBreak(mi);
                                            rowAxisModel.SetPageBreak(mi, rowAxisModel.GetPageBreak(vi));
                                            rowAxisModel.SetPageBreak(vi, tmpb);

                                            tmpb = rowAxisModel.GetResizable(mi);
                                            rowAxisModel.SetResizable(mi, rowAxisModel.GetResizable(vi));
                                            rowAxisModel.SetResizable(vi, tmpb);

                                            tmpsize = rowAxisModel.GetSize(mi);
                                            rowAxisModel.SetSize(mi, rowAxisModel.GetSize(vi));
                                            rowAxisModel.SetSize(vi, tmpsize);

                                            tmpsortindicator = rowAxisModel.GetSortIndicator(mi);
                                            rowAxisModel.SetSortIndicator(mi, rowAxisModel.GetSortIndicator(vi));
                                            rowAxisModel.SetSortIndicator(vi, tmpsortindicator);

                                            tmp = rowAxisModel.GetTag(mi);
                                            rowAxisModel.SetTag(mi, rowAxisModel.GetTag(vi));
                                            rowAxisModel.SetTag(vi, tmp);

                                            tmpb = rowAxisModel.GetVisible(mi);
                                            rowAxisModel.SetVisible(mi, rowAxisModel.GetVisible(vi));
                                            rowAxisModel.SetVisible(vi, tmpb);

                                            axisswapped = true;
                                        }
                                    }

                                    if (!rowheaderspanfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelRowFromViewRow(fullendvsindex);
                                            mi = GetModelRowFromViewRow(fullendmsindex);

                                            for (column = 0; column < rowHeaderDataModel.ColumnCount; column++)
                                            {
                                                // Row-header spans are looked up at the two model
                                                // rows in the same column. Each span is re-added at
                                                // the partner row only if it is anchored exactly at
                                                // the looked-up cell.
                                                matoldinterval = rowHeaderSpanModel.Find(vi, column);
                                                matnewinterval = rowHeaderSpanModel.Find(mi, column);
                                                rowHeaderSpanModel.Remove(mi, column);
                                                rowHeaderSpanModel.Remove(vi, column);

                                                //check we removed the right one
                                                if (matoldinterval != null && matoldinterval.Row == vi && matoldinterval.Column == column)
                                                {
                                                    rowHeaderSpanModel.Add(mi, column, matoldinterval.RowCount, matoldinterval.ColumnCount);
                                                }

                                                if (matnewinterval != null && matnewinterval.Row == mi && matnewinterval.Column == column)
                                                {
                                                    rowHeaderSpanModel.Add(vi, column, matnewinterval.RowCount, matnewinterval.ColumnCount);
                                                }
                                            }
                                        }
                                    }

                                    if (!stylemodelfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelRowFromViewRow(fullendvsindex);
                                            mi = GetModelRowFromViewRow(fullendmsindex);

                                            // Data-area styles for rows exchange direct info at
                                            // the row level first, then for every model column.
                                            styleModel.GetDirectInfo(vi, -1, toInfo);
                                            styleModel.GetDirectInfo(mi, -1, fromInfo);
                                            styleModel.SetDirectInfo(mi, -1, toInfo);
                                            styleModel.SetDirectInfo(vi, -1, fromInfo);

                                            for (column = 0; column < dataModel.ColumnCount; column++)
                                            {
                                                styleModel.GetDirectInfo(vi, column, toInfo);
                                                styleModel.GetDirectInfo(mi, column, fromInfo);
                                                styleModel.SetDirectInfo(mi, column, toInfo);
                                                styleModel.SetDirectInfo(vi, column, fromInfo);
                                            }
                                        }
                                    }

                                    if (!spanmodelfinished)
                                    {
                                        for (fullendvsindex = fullendvindex, fullendmsindex = fullendmindex; fullendvsindex != viswapstartindex; fullendvsindex += viinc, fullendmsindex += viinc)
                                        {
                                            vi = GetModelRowFromViewRow(fullendvsindex);
                                            mi = GetModelRowFromViewRow(fullendmsindex);

                                            // Data-area spans for rows use the find, remove and
                                            // re-add rule across every model column.
                                            for (column = 0; column < dataModel.ColumnCount; column++)
                                            {
                                                matoldinterval = spanModel.Find(vi, column);
                                                matnewinterval = spanModel.Find(mi, column);
                                                spanModel.Remove(mi, column);
                                                spanModel.Remove(vi, column);

                                                //check we removed the right one
                                                if (matoldinterval != null && vi == matoldinterval.Row && column == matoldinterval.Column)
                                                {
                                                    spanModel.Add(mi, column, matoldinterval.RowCount, matoldinterval.ColumnCount);
                                                }

                                                if (matnewinterval != null && mi == matnewinterval.Row && column == matnewinterval.Column)
                                                {
                                                    spanModel.Add(vi, column, matnewinterval.RowCount, matnewinterval.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores SuspendGrouping, regroups if groupsDirty is now set,
                                // and then puts back the saved groupsDirty value.
                                if (ss != null)
                                {
                                    ss.SuspendGrouping = iss;
                                    if (ss.groupsDirty)
                                    {
                                        ss.Group(ss.SortInfo, ss.GroupComparer);
                                    }
                                    ss.groupsDirty = dss;
                                }
                            }
                            #endregion
                        }
                    }
                }
                else
                {
                    // Rectangular block swap. The bulk stage runs only when both RowIndexes and
                    // ColumnIndexes are empty. Headers, footers, the filter bar and axis settings
                    // are not swapped in this branch.
                    if (RowIndexes.Count == 0 && ColumnIndexes.Count == 0)
                    {
                        if (callsermodelswap)
                        {
                            // A failed SwapInternal on a full swap retries through Worksheet.Swap
                            // with the destination block first. Any remaining failure reaches
                            // ThrowIfFailed.
                            model.SwapInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, out success);
                            if (!success && !dataOnly)
                            {
                                success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, (ManipulationOptions)0xf0));
                            }                       
                        }
                        else
                        {
                            success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount, options));
                        }

                        if (!success)
                        {
                            ActionExceptions.ThrowIfFailed(ref result);
                        }

                        // With SwapInternal in use, the data was already moved, so only
                        // modelfinished is set.
                        if (dataModel is IRangeSupport)
                        {
                            if (!callsermodelswap)
                            {
                                (dataModel as IRangeSupport).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                            }
                            modelfinished = true;
                        }

                        if (!dataOnly)
                        {
                            if (styleModel is IRangeSupport)
                            {
                                // A WorksheetStyleModel is skipped but counted as finished, as in
                                // the row and column branches.
                                if (!(styleModel is WorksheetStyleModel))
                                {
                                    (styleModel as IRangeSupport).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                }

                                stylemodelfinished = true;
                            }

                            if (spanModel is IRangeSupport)
                            {
                                (spanModel as IRangeSupport).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                spanmodelfinished = true;
                            }

                            if (callsermodelswap)
                            {
                                sparklinefinished = true;
                            }
                            else if (sparklineContainer is IRangeSupport && !sparklinefinished)
                            {
                                (sparklineContainer as IRangeSupport).Swap(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                                sparklinefinished = true;
                            }
                        }
                    }

                    // The per-cell block stage runs when the bulk stage was skipped, or when the
                    // data, style or span model lacks IRangeSupport.
                    if (!modelfinished || (!dataOnly && !(stylemodelfinished && spanmodelfinished)))
                    {
                        //cell per call model swap
                        int fullendvrindex, fullendmrindex, fullendvrsindex, fullendmrsindex, vri, mri, vrswapstartindex, vrinc;
                        int fullendvcindex, fullendmcindex, fullendvcsindex, fullendmcsindex, vci, mci, vcswapstartindex, vcinc;
                        // Row and column walk orders are chosen independently. Example: fromRow 1,
                        // toRow 4, rowCount 2 with fromColumn 1, toColumn 0, columnCount 2 visits
                        // rows (2,5) then (1,4). Inside each row it visits columns (1,0) then
                        // (2,1).
                        if (fromRow < toRow)
                        {
                            fullendvrindex = fromRow + (rowCount - 1);
                            fullendmrindex = toRow + (rowCount - 1);

                            vrswapstartindex = fromRow - 1;
                            vrinc = -1;
                        }
                        else
                        {
                            fullendvrindex = fromRow;
                            fullendmrindex = toRow;

                            vrswapstartindex = fromRow + rowCount;
                            vrinc = 1;
                        }

                        if (fromColumn < toColumn)
                        {
                            fullendvcindex = fromColumn + (columnCount - 1);
                            fullendmcindex = toColumn + (columnCount - 1);

                            vcswapstartindex = fromColumn - 1;
                            vcinc = -1;
                        }
                        else
                        {
                            fullendvcindex = fromColumn;
                            fullendmcindex = toColumn;

                            vcswapstartindex = fromColumn + columnCount;
                            vcinc = 1;
                        }

                        // Each cell pair is swapped as a 1-by-1 range. The outer loop maps rows
                        // through GetModelRowFromViewRow and the inner loop maps columns through
                        // GetModelColumnFromViewColumn.
                        for (fullendvrsindex = fullendvrindex, fullendmrsindex = fullendmrindex; fullendvrsindex != vrswapstartindex; fullendvrsindex += vrinc, fullendmrsindex += vrinc)
                        {
                            vri = GetModelRowFromViewRow(fullendvrsindex);
                            mri = GetModelRowFromViewRow(fullendmrsindex);

                            for (fullendvcsindex = fullendvcindex, fullendmcsindex = fullendmcindex; fullendvcsindex != vcswapstartindex; fullendvcsindex += vcinc, fullendmcsindex += vcinc)
                            {
                                vci = GetModelColumnFromViewColumn(fullendvcsindex);
                                mci = GetModelColumnFromViewColumn(fullendmcsindex);

                                // For each cell pair: SwapInternal with the retry through
                                // Worksheet.Swap, or Worksheet.Swap directly. Any failure goes to
                                // ThrowIfFailed before the component swaps.
                                if (callsermodelswap)
                                {
                                    model.SwapInternal(vri, vci, mri, mci, 1, 1, options, out success);
                                    if (!success && !dataOnly)
                                    {
                                        success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(vri, vci, mri, mci, 1, 1, (ManipulationOptions)0xf0));
                                    }                                   
                                }
                                else
                                {
                                    success = (bool)(result = (GrapeCity.Spreadsheet.ActionResult<object>)((GrapeCity.Spreadsheet.Worksheet)Worksheet).Swap(vri, vci, mri, mci, 1, 1, options));
                                }

                                if (!success)
                                {
                                    ActionExceptions.ThrowIfFailed(ref result);
                                }

                                if (dataModel is IRangeSupport && !callsermodelswap)
                                {
                                    (dataModel as IRangeSupport).Swap(vri, vci, mri, mci, 1, 1);
                                }

                                if (!dataOnly)
                                {
                                    // Here the style and span swaps also check their own finished
                                    // flags, so a component already handled by the bulk stage is
                                    // skipped.
                                    if (styleModel is IRangeSupport && !stylemodelfinished && !(styleModel is WorksheetStyleModel))
                                    {
                                        (styleModel as IRangeSupport).Swap(vri, vci, mri, mci, 1, 1);
                                    }

                                    if (spanModel is IRangeSupport && !spanmodelfinished)
                                    {
                                        (spanModel as IRangeSupport).Swap(vri, vci, mri, mci, 1, 1);
                                    }

                                    if (!callsermodelswap && sparklineContainer is IRangeSupport && !sparklinefinished)
                                    {
                                        (sparklineContainer as IRangeSupport).Swap(vri, vci, mri, mci, 1, 1);
                                    }
                                }
                            }
                        }

                        // Flags are recomputed from interface support. A false value sends the
                        // data, style or span model to the legacy cell-by-cell stage.
                        modelfinished = dataModel is IRangeSupport;

                        if (!dataOnly)
                        {
                            stylemodelfinished = styleModel is IRangeSupport;
                            spanmodelfinished = spanModel is IRangeSupport;
                            sparklinefinished = sparklineContainer is IRangeSupport;
                        }
                        
                        if (!modelfinished || (!dataOnly && !(stylemodelfinished && spanmodelfinished)))
                        {
                            #region OldAPICalls
                            // A GroupDataModel keeps grouping suspended for the legacy block
                            // swaps. The saved state comes back in the finally block.
                            GroupDataModel ss = dataModel as GroupDataModel;
                            bool dss = false;
                            bool iss = false;

                            if (ss != null)
                            {
                                dss = ss.groupsDirty;
                                iss = ss.SuspendGrouping;
                                ss.SuspendGrouping = true;
                            }

                            try
                            {
                                //do legacy way
                                if (!modelfinished)
                                {
                                    for (fullendvrsindex = fullendvrindex, fullendmrsindex = fullendmrindex; fullendvrsindex != vrswapstartindex; fullendvrsindex += vrinc, fullendmrsindex += vrinc)
                                    {
                                        vri = GetModelRowFromViewRow(fullendvrsindex);
                                        mri = GetModelRowFromViewRow(fullendmrsindex);

                                        for (fullendvcsindex = fullendvcindex, fullendmcsindex = fullendmcindex; fullendvcsindex != vcswapstartindex; fullendvcsindex += vcinc, fullendmcsindex += vcinc)
                                        {
                                            vci = GetModelColumnFromViewColumn(fullendvcsindex);
                                            mci = GetModelColumnFromViewColumn(fullendmcsindex);

                                            // Only the two cells are exchanged here. A block swap
                                            // has no row-level or column-level expression to move.
                                            tmpnote = dataModel.GetNote(mri, mci);
                                            dataModel.SetNote(mri, mci, dataModel.GetNote(vri, vci));
                                            dataModel.SetNote(vri, vci, tmpnote);

                                            tmp = dataModel.GetTag(mri, mci);
                                            dataModel.SetTag(mri, mci, dataModel.GetTag(vri, vci));
                                            dataModel.SetTag(vri, vci, tmp);

                                            if (dataModel is IExpressionSupport)
                                            {
                                                tmpexp = (dataModel as IExpressionSupport).GetExpression(mri, mci);
                                                (dataModel as IExpressionSupport).SetExpression(mri, mci, (dataModel as IExpressionSupport).GetExpression(vri, vci));
                                                (dataModel as IExpressionSupport).SetExpression(vri, vci, tmpexp);
                                            }

                                            tmp = dataModel.GetValue(vri, vci);
                                            tmp2 = dataModel.GetValue(mri, mci);
                                            // The destination editor uses the destination's view
                                            // row modulo AltRowCount, computed as in the row
                                            // branch. The source uses fullendvrsindex.
                                            styleModel.GetCompositeInfo(mri, mci, (toRow + fullendvrsindex - fromRow) % styleModel.AltRowCount, toInfo);
                                            editor = toInfo.Editor;
                                            if (editor == null || editor.IsValid(tmp))
                                            {
                                                //swap was before we used index setter to set
                                                //Need now to catch ex if mergin is on
                                                try
                                                {
                                                    dataModel.SetValue(mri, mci, tmp);
                                                }
                                                catch { }
                                            }

                                            styleModel.GetCompositeInfo(vri, vci, fullendvrsindex % styleModel.AltRowCount, toInfo);
                                            editor = toInfo.Editor;
                                            if (editor == null || editor.IsValid(tmp2))
                                            {
                                                //swap was before we used index setter to set
                                                //Need now to catch ex if mergin is on
                                                try
                                                {
                                                    dataModel.SetValue(vri, vci, tmp2);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                }

                                if (!dataOnly)
                                {
                                    if (!stylemodelfinished)
                                    {
                                        for (fullendvrsindex = fullendvrindex, fullendmrsindex = fullendmrindex; fullendvrsindex != vrswapstartindex; fullendvrsindex += vrinc, fullendmrsindex += vrinc)
                                        {
                                            vri = GetModelRowFromViewRow(fullendvrsindex);
                                            mri = GetModelRowFromViewRow(fullendmrsindex);

                                            for (fullendvcsindex = fullendvcindex, fullendmcsindex = fullendmcindex; fullendvcsindex != vcswapstartindex; fullendvcsindex += vcinc, fullendmcsindex += vcinc)
                                            {
                                                vci = GetModelColumnFromViewColumn(fullendvcsindex);
                                                mci = GetModelColumnFromViewColumn(fullendmcsindex);

                                                // The direct style info of each cell pair is read
                                                // into both buffers before either is written back
                                                // crosswise.
                                                styleModel.GetDirectInfo(vri, vci, toInfo);
                                                styleModel.GetDirectInfo(mri, mci, fromInfo);
                                                styleModel.SetDirectInfo(mri, mci, toInfo);
                                                styleModel.SetDirectInfo(vri, vci, fromInfo);
                                            }
                                        }
                                    }

                                    if (!spanmodelfinished)
                                    {
                                        for (fullendvrsindex = fullendvrindex, fullendmrsindex = fullendmrindex; fullendvrsindex != vrswapstartindex; fullendvrsindex += vrinc, fullendmrsindex += vrinc)
                                        {
                                            vri = GetModelRowFromViewRow(fullendvrsindex);
                                            mri = GetModelRowFromViewRow(fullendmrsindex);

                                            for (fullendvcsindex = fullendvcindex, fullendmcsindex = fullendmcindex; fullendvcsindex != vcswapstartindex; fullendvcsindex += vcinc, fullendmcsindex += vcinc)
                                            {
                                                vci = GetModelColumnFromViewColumn(fullendvcsindex);
                                                mci = GetModelColumnFromViewColumn(fullendmcsindex);

                                                // Block spans use the same rule: a span is re-added
                                                // at the partner cell only when anchored exactly at
                                                // the looked-up cell.
                                                matoldinterval = spanModel.Find(vri, vci);
                                                matnewinterval = spanModel.Find(mri, mci);
                                                spanModel.Remove(mri, mci);
                                                spanModel.Remove(vri, vci);

                                                //check we removed the right one
                                                if (matoldinterval != null && vri == matoldinterval.Row && vci == matoldinterval.Column)
                                                {
                                                    spanModel.Add(mri, mci, matoldinterval.RowCount, matoldinterval.ColumnCount);
                                                }

                                                if (matnewinterval != null && mri == matnewinterval.Row && mci == matnewinterval.Column)
                                                {
                                                    spanModel.Add(vri, vci, matnewinterval.RowCount, matnewinterval.ColumnCount);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Restores SuspendGrouping, regroups on dirty groups, then resets
                                // groupsDirty to its saved value.
                                if (ss != null)
                                {
                                    ss.SuspendGrouping = iss;
                                    if (ss.groupsDirty)
                                    {
                                        ss.Group(ss.SortInfo, ss.GroupComparer);
                                    }
                                    ss.groupsDirty = dss;
                                }
                            }
                            #endregion
                        }
                    }
                }

                // Closing steps for a full swap. With dataOnly, the axis cache and the shape swap
                // are left alone; MoveShapes has already run at the start.
                if (!dataOnly)
                {
                    // CachedLinearRangeAxisManager moves the block when no legacy axis loop ran. A
                    // rectangular block swap, with neither from-index at -1, has no axis step.
                    if (!axisswapped)
                    {
                        if (fromRow == -1) //columns swap
                        {
                            CachedLinearRangeAxisManager.MoveColumns(fromColumn, toColumn, columnCount);
                        }
                        else if (fromColumn == -1)
                        {
                            CachedLinearRangeAxisManager.MoveRows(fromRow, toRow, rowCount);
                        }
                    }
                    // SwapShapes receives the starts as passed and the counts after clamping, for
                    // all three kinds of swap.
                    DrawingContainer.SwapShapes(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true);
                }
            }
        }
    }
}
