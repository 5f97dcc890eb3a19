/*
 * Moves, copies and swaps rectangular ranges of a worksheet model, and finds the next or previous
 * row that holds any content. A row or column start of -1 stands for the whole axis:
 * CopyNonScData, MoveInternal, MoveDataView and SwapInternal rewrite it as start 0 with the full
 * row or column count. Cell values and formulas go through the worksheet's Move, Swap and SetValue
 * calls, while notes, tags, cell error texts and per-row error texts live in the model's own
 * sparse matrices and arrays and are moved or copied alongside. The move, swap and data-view paths
 * set ignorePositionChange for their duration and clear it in a finally block. The row searches
 * merge candidates from bound data, stored cells, tags, notes, formulas and error texts, steered
 * by the ignore flags that ApplyExcludeContentsToStates replaces and returns.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Model
{
    internal partial class WorksheetDataModel :  DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing,
        IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2,
        IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, System.Runtime.Serialization.IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
    {
        /// <summary>
        /// Copies only notes, tags and error texts, never values, from a range of this model into
        /// targetModel, each kind switched by its flag. Counts are clamped to both models: with 10
        /// source columns, fromColumn 8 and columnCount 5, columnCount becomes 2.
        /// </summary>
        internal void CopyNonScData(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, DefaultSheetDataModel targetModel, bool tags = true, bool notes = true, bool errorTexts = true)
        {
            int myRowCount = RowCount;
            int myColumnCount = ColumnCount;
            // An empty model has nothing to copy, and returning here comes before any clamping
            // that would otherwise produce zero or negative counts.
            if (myColumnCount == 0 || myRowCount == 0)
            {
                return;
            }
            // Row -1 means every row, so source and target both start at row 0 and span the full
            // row count.
            if (fromRow == -1)
            {
                fromRow = 0;
                toRow = 0;
                rowCount = myRowCount;
            }
            // allColumns is kept because per-row error texts are copied only when every column of
            // each row is included.
            bool allColumns = fromColumn == -1;
            if (allColumns)
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = myColumnCount;
            }
            // Each clamp cuts the count so neither range runs past its model; a target of 5 rows
            // with toRow 3 and rowCount 4 gives rowCount 2.
            if (fromColumn + columnCount > myColumnCount) columnCount = myColumnCount - fromColumn;
            if (toColumn + columnCount > targetModel.ColumnCount) columnCount = targetModel.ColumnCount - toColumn;
            if (fromRow + rowCount > myRowCount) rowCount = myRowCount - fromRow;
            if (toRow + rowCount > targetModel.RowCount) rowCount = targetModel.RowCount - toRow;
            // The reference comparison decides between copying into another model and moving
            // entries within this model's own matrices.
            if ((object)targetModel != (object)this)
            {

                if (errorTexts)
                {
                    // rowErrorTexts holds one text per row, so it follows only whole-row copies;
                    // PopulatedEnd > 0 skips the copy when nothing is stored.
                    if (allColumns && rowErrorTexts.PopulatedEnd > 0) SparseArray2.CopyRange(rowErrorTexts, fromRow, targetModel.rowErrorTexts, toRow, rowCount, false);
                    SparseMatrix aerrorTexts = targetModel.cellErrorTexts;
                    // The target range is cleared first, so cells that are empty in the source end
                    // up empty in the target instead of keeping their old entries.
                    aerrorTexts.ClearRange(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);
                    // The cell-by-cell copy is skipped when the source matrix holds no elements at
                    // all; the cleared target is then the result.
                    if (cellErrorTexts.ElementCount > 0)
                    {
                        CopySparseMatrix(cellErrorTexts, aerrorTexts, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                    }
                }
                if (notes)
                {
                    SparseMatrix anotes = targetModel.cellNotes;
                    anotes.ClearRange(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);
                    if (cellNotes.ElementCount > 0)
                    {
                        CopySparseMatrix(cellNotes, anotes, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                    }
                }
                if (tags)
                {
                    SparseMatrix atags = targetModel.cellTags;
                    atags.ClearRange(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);
                    if (cellTags.ElementCount > 0)
                    {
                        CopySparseMatrix(cellTags, atags, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                    }
                }
            }
            else
            {
                if (errorTexts)
                {
                    // Within one model the per-row texts are copied over themselves and the cell
                    // matrices use MoveRange, instead of the clear-then-copy path used for a
                    // separate target.
                    if (allColumns && rowErrorTexts.PopulatedEnd > 0) SparseArray2.CopyRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount, false);
                    cellErrorTexts.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                }
                if (notes)
                {
                    cellNotes.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                }
                if (tags)
                {
                    cellTags.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                }
            }
        }

        /// <summary>
        /// Writes every cell of the source range, empty ones included, into dest at the same
        /// offset: source (5,2) with fromRow 4, fromColumn 1, toRow 10 and toColumn 0 lands at
        /// (11,1).
        /// </summary>
        private void CopySparseMatrix(SparseMatrix src, SparseMatrix dest, int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // Nothing is written when the source reports no data rows and no data columns.
            if (src.DataColumns > 0 || src.DataRows > 0)
            {
                for (int i = fromRow; i < fromRow + rowCount; i++)
                {
                    for (int j = fromColumn; j < fromColumn + columnCount; j++)
                    {
                        dest[toRow + i - fromRow, toColumn + j - fromColumn] = src[i, j];
                    }
                }
            }
        }

        /// <summary>
        /// Walks only the populated cells of buff, whose indices are relative to the range, and
        /// writes each to the worksheet at toRow + i, toColumn + j; cell (1,2) of buff with toRow 5
        /// and toColumn 3 goes to (6,5).
        /// </summary>
        private void ApplyValueForRange(int fromRow, int fromColumn, int toRow, int toColumn, SparseMatrix buff)
        {
            // Both loops start at -1 so the Next calls return the first populated row or column,
            // and each ends when -1 comes back.
            for (int i = -1; (i = buff.GetNextRow(i)) != -1;)
            {
                for (int j = -1; (j = buff.GetNextColumnAtOrAfter(i, j)) != -1;)
                {
                    Object value = buff[i, j];
                    // A value the worksheet rejects with one of these three exception kinds is
                    // skipped so the remaining cells are still written; any other exception
                    // propagates to the caller.
                    try
                    {
                        this._worksheet.SetValue(toRow + i, toColumn + j, value);
                    }
                    catch (System.ArgumentException) { }
                    catch (System.FormatException) { }
                    catch (System.Data.DataException) { }
                }
            }
        }

        /// <summary>
        /// Returns true when a copy must not run: out-of-range arguments (throwing
        /// ArgumentException instead when fireException is set), a zero count, or identical source
        /// and destination. With RowCount 10, fromRow 8 and rowCount 3 the end 11 exceeds 10, so
        /// the range is rejected.
        /// </summary>
        internal bool ShouldStopProcessingCopy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool fireException)
        {
            // The bounds test runs when either start is not -1, so fromRow -1 with toRow 2 is
            // rejected by 0 > fromRow; -1 on both skips the axis.
            if (fromRow != -1 || toRow != -1)
            {
                if (0 > fromRow || fromRow + rowCount > RowCount || 0 > toRow || toRow + rowCount > RowCount || 0 > rowCount)
                {
                    if (fireException)
                    {
                        throw new ArgumentException();
                    }
                    return true;
                }
            }
            if (fromColumn != -1 || toColumn != -1)
            {
                if (0 > fromColumn || fromColumn + columnCount > ColumnCount || 0 > toColumn || toColumn + columnCount > ColumnCount || 0 > columnCount)
                {
                    if (fireException)
                    {
                        throw new ArgumentException();
                    }
                    return true;
                }
            }
            // A zero count is not an error, only nothing to do; the 0 <= guard keeps a whole-axis
            // -1 call from being treated as empty.
            if ((0 <= fromRow && rowCount < 1) || (0 <= fromColumn && columnCount < 1))
            {
                return true;
            }
            // Source and destination at the same position make the operation a no-op.
            if (fromRow == toRow && fromColumn == toColumn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delegates to Move4DataModel with data and formulas; its bool result is discarded, so a
        /// refused no-op move does nothing here, while out-of-range arguments still throw.
        /// </summary>
        internal override void MoveInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            Move4DataModel(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, ManipulationOptions.Data | ManipulationOptions.Formulas);
        }

        /// <summary>
        /// Moves row and column formulas and the side data (notes, cell error texts, tags, row
        /// error texts) for a range move without calling the worksheet's Move. toRowCount and
        /// toColumnCount default to -1.
        /// </summary>
        internal void MoveInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions option, int toRowCount = -1, int toColumnCount = -1)
        {
            int orgFromRow = fromRow, orgFromColumn = fromColumn,
                orgToRow = toRow, orgToColumn = toColumn,
                orgRowCount = rowCount, orgColumnCount = columnCount;
            try
            {
                // Set for the whole method and cleared in the finally block, even when an
                // exception escapes.
                ignorePositionChange = true;
                bool allRows = false, allColumns = false;
                // fromRow -1 sets the flag named allColumns and fromColumn -1 sets allRows; the
                // formula and error-text steps below test these names as they stand.
                if (fromRow == -1)
                {
                    allColumns = true;
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }
                else
                {
                    allColumns = false ;
                }
                if (fromColumn == -1)
                {
                    allRows = true;
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = ColumnCount;
                }
                else
                {
                    allRows = false ;
                }

                // Formula handling runs only when the option includes Formulas; otherwise only
                // side data is moved.
                if ((option & ManipulationOptions.Formulas) == ManipulationOptions.Formulas) //update formula
                {
                    List<int> fromColumnIndexs = new List<int>(), fromRowIndexs = new List<int>();
                    // When fromRow was -1, the column formula entries themselves move with
                    // SparseArray.Move; otherwise the indices of column formulas inside the column
                    // range are gathered.
                    if (columnFormulas.DataLength > 0 && !allRows)
                    {
                        if (allColumns)
                            SparseArray<RowColumnFormulaWrapGCExpression>.Move(columnFormulas, fromColumn, columnFormulas, toColumn, columnCount);
                        else
                        {
                            // The scan starts at fromColumn - 1 so NextNonEmptyIndex can return
                            // fromColumn itself, and stops at the first index past the range:
                            // formulas in columns 3 and 7 with range 2..5 collect only 3.
                            for (int i = fromColumn - 1, maxIndex = fromColumn + columnCount - 1; (i = columnFormulas.NextNonEmptyIndex(i)) > -1 && i <= maxIndex; fromColumnIndexs.Add(i)) { }
                        }
                    }
                    if (rowFormulas.DataLength > 0 && !allColumns)
                    {
                        if (allRows)
                            SparseArray<RowColumnFormulaWrapGCExpression>.Move(rowFormulas, fromRow, rowFormulas, toRow, rowCount);
                        else
                        {
                            // Same scan over the row range for row formulas; the loop body is
                            // empty because the increment clause adds each index.
                            for (int i = fromRow - 1, maxIndex = fromRow + rowCount - 1; (i = rowFormulas.NextNonEmptyIndex(i)) > -1 && i <= maxIndex; fromRowIndexs.Add(i)) { }
                        }
                    }

                    // Each collected column maps to its destination column, on which
                    // ColumnFormulaToValue runs over the destination rows: item 3 with fromColumn
                    // 2 and toColumn 6 gives column 7.
                    if (fromColumnIndexs.Count > 0)
                    {
                        foreach (var item in fromColumnIndexs)
                        {
                            ColumnFormulaToValue(toRow, toRow + rowCount - 1, toColumn + (item - fromColumn));
                        }

                    }
                    // Each collected row maps to its destination row the same way, and
                    // RowFormulaToValue runs over the destination columns.
                    if (fromRowIndexs.Count > 0)
                    {
                        foreach (var item in fromRowIndexs)
                        {
                            RowFormulaToValue(toColumn, toColumn + columnCount - 1, toRow + (item - fromRow));
                        }
                    }

                    // Afterwards column and row formulas are applied again over the source range,
                    // the area the moved block leaves behind, when any are stored.
                    if (!allColumns && columnFormulas.DataLength > 0)
                    {
                        ApplyColumnFormula(fromRow, fromRow + rowCount - 1, fromColumn, fromColumn + columnCount - 1, true, false);
                    }
                    if (!allRows && rowFormulas.DataLength > 0)
                    {
                        ApplyRowFormula(fromRow, fromRow + rowCount - 1, fromColumn, fromColumn + columnCount - 1, true);
                    }
                }

                // Row error texts move only when fromColumn was -1. With toRowCount -1 MoveRange
                // is used; otherwise toRowCount entries are buffered, the source rows cleared, and
                // the buffer written at toRow, so overlapping rows are read before they are
                // overwritten.
                if (allRows)
                {
                    if (toRowCount == -1)
                    {

                        SparseArray2.MoveRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount);
                    }
                    else
                    {
                        SparseArray2 reverseData = new SparseArray2(toRowCount);

                        SparseArray2.CopyElements(rowErrorTexts, fromRow, reverseData, 0, toRowCount, false);

                        rowErrorTexts.ClearRange(fromRow, rowCount);

                        SparseArray2.CopyElements(reverseData, 0, rowErrorTexts, toRow, toRowCount, false);
                    }
                }
                // Notes, cell error texts and tags follow the range with CopyRange; nothing
                // happens when either count is zero.
                if (rowCount != 0 && columnCount != 0)
                {
                    cellNotes.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                    cellErrorTexts.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);

                    cellTags.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                ignorePositionChange = false;
            }

        }

        /// <summary>
        /// Validates the arguments, then asks the worksheet to move the range with the given
        /// options. Returns false when ShouldStopProcessingMove refuses the move as a no-op,
        /// otherwise true.
        /// </summary>
        private bool Move4DataModel(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions option)
        {
            // This check sits outside the try block, so its ArgumentException reaches the caller.
            // A failed worksheet move thrown inside the try also reaches the caller.
            if (ShouldStopProcessingMove(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true))
            {
                return false;
            }

            try
            {
                ignorePositionChange = true;

                // A whole-axis call (-1) can pass validation with a zero count; such calls skip
                // the worksheet and still return true.
                if (rowCount != 0 && columnCount != 0)
                {
                    ActionResult<Object> actionResult = _worksheet.Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, option);
                    // A failed result is turned into an exception of the type the result reports,
                    // with its Details as message or a resource string when Details is null.
                    if (!actionResult.Success)
                    {
                        string exceptionMsg = actionResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.MoveAction");
                        ActionExceptions.ThrowException(exceptionMsg, actionResult.GetExceptionType());
                    }
                }

                return true;
            }
            finally
            {
                ignorePositionChange = false;
            }
        }

        /// <summary>
        /// For bound data, builds a range-sized buffer of values and writes it to the destination
        /// through ApplyValueForRange. Instead of throwing, any exception is caught and returned
        /// through the out parameters with a false result.
        /// </summary>
        internal bool MoveDataView(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions option, out Type exceptionType, out string exceptionMsg)
        {
            bool success = true;
            exceptionType = null;
            exceptionMsg = null;

            try
            {
                ignorePositionChange = true;
                bool allRows = false;
                if (fromRow == -1)
                {
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;

                    allRows = true;
                }

                if (fromColumn == -1)
                {
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = ColumnCount;
                }

                // temp is indexed relative to the range start, matching what ApplyValueForRange
                // expects.
                SparseMatrix temp = new SparseMatrix(rowCount, columnCount);

                for (int i = fromRow; i < fromRow + rowCount; i++)
                {
                    for (int j = fromColumn; j < fromColumn + columnCount; j++)
                    {
                        // A cell whose row or column is unbound takes the worksheet value already
                        // at the matching destination position; a cell bound on both axes takes
                        // the model value at its source position.
                        if (!IsRowBound(i) || !IsColumnBound(j))
                        {
                            temp[i - fromRow, j - fromColumn] = _worksheet.GetValue(toRow + i - fromRow, toColumn + j - fromColumn);
                        }
                        else
                        {
                            temp[i - fromRow, j - fromColumn] = GetValue(i, j);
                        }
                    }
                }
                // The buffer lands at toRow, toColumn; its empty cells are not written.
                ApplyValueForRange(fromRow, fromColumn, toRow, toColumn, temp);
            }
            catch (Exception e)
            {
                exceptionType = e.GetType();
                exceptionMsg = e.Message;
                success = false;
            }
            finally
            {
                ignorePositionChange = false;
            }
            return success;
        }

        /// <summary>
        /// Copies notes, cell error texts and tags for a range without validating or rewriting -1,
        /// so callers pass concrete non-negative indices.
        /// </summary>
        internal void MoveNonSCData(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            cellNotes.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            cellErrorTexts.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            cellTags.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
        }

        /// <summary>
        /// Applies the same checks as ShouldStopProcessingCopy: bounds per axis unless both starts
        /// are -1, zero counts, and identical positions.
        /// </summary>
        internal bool ShouldStopProcessingMove(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool fireException)
        {
            if (fromRow != -1 || toRow != -1)
            {
                if (0 > fromRow || fromRow + rowCount > RowCount || 0 > toRow || toRow + rowCount > RowCount || 0 > rowCount)
                {
                    if (fireException)
                    {
                        throw new ArgumentException();
                    }
                    return true;
                }
            }
            if (fromColumn != -1 || toColumn != -1)
            {
                if (0 > fromColumn || fromColumn + columnCount > ColumnCount || 0 > toColumn || toColumn + columnCount > ColumnCount || 0 > columnCount)
                {
                    if (fireException)
                    {
                        throw new ArgumentException();
                    }
                    return true;
                }
            }
            if ((0 <= fromRow && rowCount < 1) || (0 <= fromColumn && columnCount < 1))
            {
                return true;
            }
            if (fromRow == toRow && fromColumn == toColumn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delegates with data and formulas and discards the moveWorkSheet result.
        /// </summary>
        internal override void SwapInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            bool moveWorkSheet;
            SwapInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, ManipulationOptions.Data | ManipulationOptions.Formulas, out moveWorkSheet);
        }

        /// <summary>
        /// Validates, rewrites -1 starts, returns quietly for overlapping ranges, records current
        /// values of formula-covered cells in valuessrc and valuesdest, then asks the worksheet to
        /// swap the ranges. moveWorkSheet becomes true only after the worksheet swap succeeds.
        /// </summary>
        internal void SwapInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions option, out bool moveWorkSheet)
        {
            moveWorkSheet = false;
            // This check takes rowCount and columnCount before toRow and toColumn, unlike the move
            // and copy checks; the call passes them in that order.
            if (ShouldStopProcessingSwap(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, true))
            {
                return;
            }

            // The originals are kept because the -1 rewrite below changes the locals, while the
            // worksheet Swap call receives the arguments as given, -1 included.
            int orgFromRow = fromRow, orgFromColumn = fromColumn,
               orgToRow = toRow, orgToColumn = toColumn,
               orgRowCount = rowCount, orgColumnCount = columnCount;

            try
            {
                ignorePositionChange = true;

                bool allRows, allColumns;
                if (fromRow == -1)
                {
                    allColumns = true;
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }
                else
                {
                    allColumns = false;
                }
                if (fromColumn == -1)
                {
                    allRows = true;
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = ColumnCount;
                }
                else
                {
                    allRows = false;
                }
                // Two ranges of equal size overlap when they share cells on both axes; a 3x3 range
                // at (2,4) and one at (3,2) overlap too. Overlapping swaps return quietly without
                // raising an error.
                if (toColumn < fromColumn + columnCount && fromColumn < toColumn + columnCount && toRow < fromRow + rowCount && fromRow < toRow + rowCount)
                {
                    return;
                }
            
                // Both arrays are fields, reallocated at range size on every swap that gets this
                // far, so earlier contents are dropped.
                valuessrc = new Object[rowCount, columnCount];
                valuesdest = new Object[rowCount, columnCount];

                // Values are recorded only when both axes are explicit ranges and some row or
                // column formula exists.
                if (!allRows && !allColumns)
                {
                    if (columnFormulas.DataLength > 0 || rowFormulas.DataLength > 0)
                    {
                        // maxJIndex is the exclusive row end and maxIIndex the exclusive column
                        // end: rows 2..4 with rowCount 3 give maxJIndex 5.
                        int index, maxJIndex = fromRow + rowCount, maxIIndex = fromColumn + columnCount;
                        // For each formula column inside the range, every source cell whose
                        // worksheet expression is a RowColumnFormulaWrapGCExpression has its
                        // current value stored at its offset.
                        for (int j = fromColumn - 1; (j = columnFormulas.NextNonEmptyIndex(j)) != -1 && j < maxIIndex; )
                        {
                            for (index = fromRow; index < maxJIndex; index++)
                            {
                                RowColumnFormulaWrapGCExpression expWrap = this._worksheet.GetExpression(index, j) as RowColumnFormulaWrapGCExpression;
                                if (expWrap != null)
                                {
                                    valuessrc[index - fromRow, j - fromColumn] = GetValue(index, j);
                                }
                            }
                        }
                        // The row-formula pass fills only cells still null, so a cell covered by
                        // both kinds keeps the value from the column pass.
                        for (int i = fromRow - 1; (i = rowFormulas.NextNonEmptyIndex(i)) != -1 && i < maxJIndex;)
                        {
                            for (index = fromColumn; index < maxIIndex; index++)
                            {
                                if (valuessrc[i - fromRow, index - fromColumn] == null)
                                {
                                    RowColumnFormulaWrapGCExpression expWrap = this._worksheet.GetExpression(i, index) as RowColumnFormulaWrapGCExpression;
                                    if (expWrap != null)
                                    {
                                        valuessrc[i - fromRow, index - fromColumn] = GetValue(i, index);
                                    }
                                }
                            }
                        }

                        // The same two passes repeat over the destination range into valuesdest,
                        // with the exclusive ends moved to the destination.
                        maxJIndex = toRow + rowCount;
                        maxIIndex = toColumn + columnCount;
                        for (int j = toColumn - 1; (j = columnFormulas.NextNonEmptyIndex(j)) != -1 && j < maxIIndex; )
                        {
                            for (index = toRow; index < maxJIndex; index++)
                            {
                                RowColumnFormulaWrapGCExpression expWrap = this._worksheet.GetExpression(index, j) as RowColumnFormulaWrapGCExpression;
                                if (expWrap != null)
                                {
                                    valuesdest[index - toRow, j - toColumn] = GetValue(index, j);
                                }
                            }
                        }
                        for (int i = toRow - 1; (i = rowFormulas.NextNonEmptyIndex(i)) != -1 && i < maxJIndex;)
                        {
                            if (allColumns)
                                continue;
                            for (index = toColumn; index < maxIIndex; index++)
                            {
                                if (valuesdest[i - toRow, index - toColumn] == null)
                                {
                                    RowColumnFormulaWrapGCExpression expWrap = this._worksheet.GetExpression(i, index) as RowColumnFormulaWrapGCExpression;
                                    if (expWrap != null)
                                    {
                                        valuesdest[i - toRow, index - toColumn] = GetValue(i, index);
                                    }
                                }

                            }
                        }
                    }
                }

                // The destination arguments go first and the source second; casting the result to
                // bool tests success, and a failure becomes an exception built from Details or a
                // resource string.
                ActionResult<Object> operationResult = _worksheet.Swap(orgToRow, orgToColumn, orgFromRow, orgFromColumn, orgRowCount, orgColumnCount, option);
                if (!(bool)operationResult)
                {
                    string exceptionMsg = operationResult.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.SwapAction");
                    ActionExceptions.ThrowException(exceptionMsg, operationResult.GetExceptionType());
                }

                // Reached only when the worksheet swap succeeded; an exception leaves
                // moveWorkSheet false.
                moveWorkSheet = true;
            }
            finally
            {
                ignorePositionChange = false;
            }
        }
        
        /// <summary>
        /// Same checks as ShouldStopProcessingMove, plus returning true when the model has no rows
        /// or no columns.
        /// </summary>
        internal bool ShouldStopProcessingSwap(int fromRow, int fromColumn, int rowCount, int columnCount, int toRow, int toColumn, bool fireException)
        {
            if (fromRow != -1 || toRow != -1)
            {
                if (0 > fromRow || fromRow + rowCount > RowCount || 0 > toRow || toRow + rowCount > RowCount || 0 > rowCount)
                {
                    if (fireException)
                    {
                        throw new ArgumentException();
                    }
                    return true;
                }
            }
            if (fromColumn != -1 || toColumn != -1)
            {
                if (0 > fromColumn || fromColumn + columnCount > ColumnCount || 0 > toColumn || toColumn + columnCount > ColumnCount || 0 > columnCount)
                {
                    if (fireException)
                    {
                        throw new ArgumentException();
                    }
                    return true;
                }
            }
            if ((0 <= fromRow && rowCount < 1) || (0 <= fromColumn && columnCount < 1))
            {
                return true;
            }
            if (fromRow == toRow && fromColumn == toColumn)
            {
                return true;
            }
            // This test comes after the argument checks, so on an empty model explicit
            // out-of-range indices still throw when fireException is set.
            if (RowCount == 0 || ColumnCount == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether a row holds content: a non-null bound value, any column formula when
        /// formulas are included, or, per the include flags, worksheet cell data, a row formula,
        /// tags, notes or error texts.
        /// </summary>
        internal override bool IsRowUsedInternal(int row, bool includeFormula, bool includeTag, bool includeNote, bool includeErrorText)
        {
            // -1 means the model row has no bound data row, and only the unbound checks below
            // apply.
            int index = GetDataRowFromModelRow(row);
            if (index != -1)
            {
                DataRowView dataRow = GetDataRow(index);
                int count = ColumnCount;
                // With no DataRowView, the row's object comes from the list source and its
                // properties are read through type descriptors.
                if (dataRow == null)
                {
                    IList source = GetListSource();
                    if (source != null)
                    {
                        object obj = source[index];
                        if (obj != null)
                        {
                            // A list item with no item properties counts as used as soon as it is
                            // non-null.
                            if (ItemPropertyCount == 0)
                                return true;
                            PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(obj);
                            for (int counterIdx = 0; counterIdx < count; counterIdx++)
                            {
                                int dataColumn;
                                // Only model columns mapped to a descriptor index inside the
                                // object's property count are examined.
                                if ((dataColumn = GetDataColumnFromModelColumn(counterIdx)) >= 0 && dataColumn < propertyDescriptors.Count)
                                {
                                    object obj2 = propertyDescriptors[dataColumn].GetValue(obj);
                                    // Null and DBNull both count as empty, so a row of only DBNull
                                    // values falls through to the unbound checks.
                                    if ((obj2 != null) && (obj2 != System.DBNull.Value))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int counterIdx = 0; counterIdx < count; counterIdx++)
                    {
                        int dataColumn;
                        if ((dataColumn = GetDataColumnFromModelColumn(counterIdx)) != -1)
                        {
                            object item = dataRow[dataColumn];
                            if ((item != null) && (item != System.DBNull.Value))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // When formulas are included, any column formula makes every row count as used,
            // whatever its index.
            if (includeFormula && columnFormulas.DataLength > 0)
            {
                return true;
            }
            if (0 <= row && row < RowCount)
            {
                // The row counts as unused only if each included kind is absent;
                // rowFormulas.DataLength <= 0 short-circuits before rowFormulas is indexed.
                if (!_worksheet.HasAnyCellInRowGotData(row, includeFormula) && (!includeFormula || rowFormulas.DataLength <= 0 || rowFormulas[row] == null) && (!includeTag || cellTags.GetRowCount(row) <= 0) && (!includeNote || cellNotes.GetRowCount(row) <= 0) && (!includeErrorText || cellErrorTexts.GetRowCount(row) <= 0))
                {
                    return false;
                }
                return true;
            }
            // Rows outside 0..RowCount-1 with no bound value are reported as unused.
            return false;
        }

        /// <summary>
        /// Returns the smallest row after row that holds content of any tracked kind, or -1 when
        /// none does. Bound rows come from the data manager's row index list; the rest from six
        /// per-kind candidates.
        /// </summary>
        internal override int NextNonEmptyRow(int row, bool ignoreRowFormula)
        {
            int minRow = -1;
            if (DataSource != null)
            {
                DataBindingManager ad = (DataBindingManager)_worksheet.DataManager;
                List<int> rowIndexs = ad.getRowIndexs();
                // The scan starts at row + 1, so row itself is excluded; a mapping of -1 marks a
                // row with no data behind it.
                for (int i = row + 1; i < rowIndexs.Count; i++)
                {
                    if (rowIndexs[i] != -1)
                    {
                        minRow = i;
                        break;
                    }
                }
            }
            // row -1 is accepted so the search can begin before the first row.
            if ((-1 <= row) && (row < RowCount))
            {
                // Slots hold, in order, data, tags, notes, formulas, cell error texts and row
                // error texts; -1 marks no candidate.
                int[] temp = new int[6] { -1, -1, -1, -1, -1, -1 };
                if (ignoreFormula)
                {
                    temp[0] = this._worksheet.NextNonEmptyDataRow(row, false);
                }
                else
                {
                    // When formulas are counted, rows whose only content comes from a row formula,
                    // or that have no data column, are skipped, and the first remaining row
                    // becomes the data candidate.
                    int i = _worksheet.NextNonEmptyDataRow(row, false);
                    while(i != -1)
                    {
                        if(rowFormulas[i] != null && !this._worksheet.HasAnyCellInRowGotData(i, true))
                        {
                                i = _worksheet.NextNonEmptyDataRow(i, false);
                        }
                        else
                        {
                            if (_worksheet.NextNonEmptyDataColumnInRow(i, -1) == -1)
                                i = _worksheet.NextNonEmptyDataRow(i, false);
                            else
                                break;
                        }
                    }
                    temp[0] = i;
                }
                if (!ignoreTag)
                {
                    temp[1] = cellTags.GetNextRow(row);
                }
                if (!ignoreNote)
                {
                    temp[2] = cellNotes.GetNextRow(row);
                }
                if (!ignoreFormula)
                {
                    int t = _worksheet.NextNonEmptyDataRow(row, true);
                    temp[3] = t;
                    if(!ignoreRowFormula)
                    {
                        int index = -1;
                        if (rowFormulas != null && rowFormulas.DataLength > 0)
                        {
                            index = rowFormulas.NextNonEmptyIndex(row);
                        }
                        // Combines the two formula candidates as the smaller one that is not -1: t
                        // 8 and index 5 give 5, t 8 and index -1 give 8.
                        if (t == -1 && index == -1)
                            temp[3] = -1;
                        else if (index == -1)
                            temp[3] = t;
                        else if (t == -1)
                            temp[3] = index;
                        else
                            temp[3] = Math.Min(index, t);
                    }
                }
                if (!ignoreErrorText)
                {
                    temp[4] = cellErrorTexts.GetNextRow(row);
                    temp[5] = rowErrorTexts.NextNonNullIndexOf(row);
                }
                // The result is the smallest candidate that is not -1, compared with any bound row
                // already found: bound 12 and candidates 4 and 9 give 4.
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i] != -1)
                    {
                        if (minRow == -1 || temp[i] < minRow)
                        {
                            minRow = temp[i];
                        }
                    }
                }
            }
            return minRow;
        }

        /// <summary>
        /// Returns -1 when no row formulas are stored, before asking the sparse array.
        /// </summary>
        internal override int NextNonEmptyRowFormulaInternal(int row)
        {
            if (rowFormulas == null || rowFormulas.DataLength == 0)
            {
                return -1;
            }
            return rowFormulas.NextNonEmptyIndex(row);
        }

        /// <summary>
        /// Same guard for column formulas.
        /// </summary>
        internal override int NextNonEmptyColumnFormulaInternal(int column)
        {
            if (columnFormulas == null || columnFormulas.DataLength == 0)
            {
                return -1;
            }
            return columnFormulas.NextNonEmptyIndex(column);
        }

        /// <summary>
        /// Mirrors NextNonEmptyRow, returning the largest row before row that holds content, or -1.
        /// </summary>
        internal override int PreviousNonEmptyRow(int row, bool ignoreRowFormula)
        {
            int maxRow = -1;
            if (DataSource != null)
            {
                DataBindingManager ad = (DataBindingManager)_worksheet.DataManager;                
                List<int> rowIndexs = ad.getRowIndexs();
                // The scan starts at the smaller of row - 1 and the list's last index, so rows
                // past the mapping list are never indexed.
                for (int i = Math.Min(row - 1, rowIndexs.Count - 1); i >= 0; i--)
                {
                    if (rowIndexs[i] != -1)
                    {
                        maxRow = i;
                        break;
                    }
                }
            }
            if ((-1 <= row) && (row < RowCount))
            {
                int[] temp = new int[6] { -1, -1, -1, -1, -1, -1 };
                if (ignoreFormula)
                {
                    temp[0] = this._worksheet.PreviousNonEmptyRowInDataStorage(row, false);
                }
                else
                {
                    int i = _worksheet.PreviousNonEmptyRowInDataStorage(row, false);
                    while(i != -1)
                    {
                        // Here a row formula counts only if its text is not empty, besides the
                        // no-data check used for skipping.
                        if(rowFormulas[i] != null && rowFormulas[i].ToString() != string.Empty && !this._worksheet.HasAnyCellInRowGotData(i, true))
                        {
                                i = _worksheet.PreviousNonEmptyRowInDataStorage(i, false);
                        }
                        else
                        {
                            if (_worksheet.PreviousNonEmptyColumnInRowInDataStorage(i, -1) == -1)
                                i = _worksheet.PreviousNonEmptyRowInDataStorage(i, false);
                            else
                                break;
                        }
                    }
                    temp[0] = i;
                }
                if (!ignoreTag)
                {
                    temp[1] = cellTags.GetPreviousRow(row);
                }
                if (!ignoreNote)
                {
                    temp[2] =cellNotes.GetPreviousRow(row);
                }
                if (!ignoreFormula)
                {
                    int t = _worksheet.PreviousNonEmptyRowInDataStorage(row, true);
                    temp[3] = t;
                    if (!ignoreRowFormula && rowFormulas != null && rowFormulas.DataLength > 0)
                    {
                        // Math.Max acts as largest index that is not -1, since -1 is below every
                        // index: max(-1, 6) gives 6.
                        temp[3] = Math.Max(rowFormulas.PreviousNonEmptyIndex(row), t);
                    }
                }
                if (!ignoreErrorText)
                {
                    temp[4] = cellErrorTexts.GetPreviousRow(row);
                    temp[5] = rowErrorTexts.PreviousNonNullIndexOf(row);
                }

                // The result is the largest candidate that is not -1, compared with any bound row
                // already found.
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i] != -1)
                    {
                        bool compareResult = maxRow == -1 || temp[i] > maxRow;
                        if (compareResult)
                        {
                            maxRow = temp[i];
                        }
                    }
                }
            }
            return maxRow;
        }

        /// <summary>
        /// Captures the four current ignore flags as ExcludeContents, then sets each flag from the
        /// argument; passing the returned value back restores the previous flags.
        /// </summary>
        private ExcludeContents ApplyExcludeContentsToStates(ExcludeContents excludeContents)
        {
            ExcludeContents states = ExcludeContents.None;
            states |= ignoreFormula ? ExcludeContents.Formula : ExcludeContents.None;
            states |= ignoreNote ? ExcludeContents.Note : ExcludeContents.None;
            states |= ignoreTag ? ExcludeContents.Tag : ExcludeContents.None;
            states |= ignoreErrorText ? ExcludeContents.ErrorText : ExcludeContents.None;
            ignoreFormula = (excludeContents & ExcludeContents.Formula) == ExcludeContents.Formula;
            ignoreNote = (excludeContents & ExcludeContents.Note) == ExcludeContents.Note;
            ignoreTag = (excludeContents & ExcludeContents.Tag) == ExcludeContents.Tag;
            ignoreErrorText = (excludeContents & ExcludeContents.ErrorText) == ExcludeContents.ErrorText;
            return states;
        }

        /// <summary>
        /// Builds the same ExcludeContents value from the ignore flags without changing them.
        /// </summary>
        internal override ExcludeContents GetExcludeContentsFromStates()
        {
            ExcludeContents states = ExcludeContents.None;
            states |= ignoreFormula ? ExcludeContents.Formula : ExcludeContents.None;
            states |= ignoreNote ? ExcludeContents.Note : ExcludeContents.None;
            states |= ignoreTag ? ExcludeContents.Tag : ExcludeContents.None;
            states |= ignoreErrorText ? ExcludeContents.ErrorText : ExcludeContents.None;
            return states;
        }
    }
}
