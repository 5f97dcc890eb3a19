/*
 * Copies, moves and swaps rectangular cell ranges in the sheet data model, and finds rows that
 * hold content. In the range methods, a row or column index of -1 means the whole axis: origins
 * become 0 and the count becomes the full row or column count. Move and swap first run a
 * ShouldStopProcessing check, which throws or returns true on bad or no-op ranges, and then pass
 * the range to the worksheet. Notes, tags and error texts are copied or moved here through their
 * sparse matrices. The ignorePositionChange flag is set during each move or swap and cleared in
 * finally. The row searches read the ignoreFormula, ignoreNote, ignoreTag and ignoreErrorText
 * fields, which ApplyExcludeContentsToStates sets and GetExcludeContentsFromStates reads back.
 */
using System; 
using System.Data; 
using System.Collections.Generic; 
using System.ComponentModel; 
using System.Linq; 
using System.Runtime.Serialization; 
using GrapeCity.Spreadsheet.Win; 
using GrapeCity.CalcEngine; 
using GrapeCity.Spreadsheet; 

namespace FarPoint.Win.Spread.Model {
    internal partial class WorksheetDataModel : DefaultSheetDataModel 
	, IUnboundRowAddNewRowSupport
	, IUnboundRowSupport
	, IDataSourceSupport1
	, ICellValueQuery
	, ITableModelSupport
	, ISuspendFormulaParsing
	, IExpressionSupport
	, IOptimizedEnumerationSupport6
	, IOptimizedEnumerationSupport5
	, IOptimizedEnumerationSupport3
	, IOptimizedEnumerationSupport2
	, IOptimizedEnumerationSupport
	, ISupportFindFormulaDependent
	, IObjectExpressionSupport
	, IOptimizedEnumerationSupport7
	, IDeserializationCallback
	, ISerializationHost
	, IExtendedModelSupport
	, IModelChangeNotifier
    {
    #region SC Specified
	/// <summary>
	/// コピーを実行します
	/// </summary>
    internal void CopyNonScData(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount,
        DefaultSheetDataModel targetModel, bool tags = true, bool notes = true, bool errorTexts = true) {
        // The bounds of the source model. An empty sheet (no rows or no columns) returns at once,
        // so none of the clamping or copying below runs.
        var lastRow = RowCount;
        var lastColumn = ColumnCount;

        if (lastColumn == 0 || lastRow == 0)
            return;

        // A fromRow of -1 selects whole columns. The copy then starts at row 0 on both sides and
        // spans every source row, and any toRow passed in is overwritten.
        if (fromRow == -1) {
            fromRow = 0;
            toRow = 0;
            rowCount = lastRow;
        }

        // columnAllSelecting records that whole rows were chosen. It later decides whether the
        // per-row error texts travel with the cells.
        bool columnAllSelecting = fromColumn == -1;

        if (columnAllSelecting) {
            fromColumn = 0;
            toColumn = 0;
            columnCount = lastColumn;
        }

        // Each count is clamped so that neither the source nor the target is overrun. Example:
        // with 10 source columns, fromColumn 8 and columnCount 5, the count becomes 2. If the
        // target then has 9 columns and toColumn is 8, the count drops to 1.
        if (fromColumn + columnCount > lastColumn) columnCount = lastColumn - fromColumn;
        if (toColumn + columnCount > targetModel.ColumnCount) columnCount = targetModel.ColumnCount - toColumn;
        if (fromRow + rowCount > lastRow) rowCount = lastRow - fromRow;
        if (toRow + rowCount > targetModel.RowCount) rowCount = targetModel.RowCount - toRow;

        // When copying into another model, each destination rectangle is cleared first and then
        // only the source's stored cells are written. Cells that are empty in the source therefore
        // end up empty in the target instead of keeping their old contents.
        if (targetModel != this) {
            if (errorTexts) {
                // Row-level error texts belong to whole rows. They are carried over only when all
                // columns were selected and the source holds at least one.
                if (columnAllSelecting && rowErrorTexts.UsedLength > 0) {
                    SparseArray2.CopyRange(rowErrorTexts, fromRow, targetModel.rowErrorTexts, toRow, rowCount, false);
                }

                var dest = targetModel.cellErrorTexts;
                dest.ClearRange(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);

                // When the source matrix holds no elements, the scan is skipped and the cleared
                // destination is the whole result.
                var srcDataLength = cellErrorTexts.ElementCount;

                if (srcDataLength > 0) {
                    this.CopySparseMatrix(this.cellErrorTexts, dest, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                }
            }

            if (notes) {
                var dest = targetModel.cellNotes;
                dest.ClearRange(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);

                var srcDataLength = cellNotes.ElementCount;

                if (srcDataLength > 0) {
                    this.CopySparseMatrix(this.cellNotes, dest, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                }

            }

            if (tags) {
                var dest = targetModel.cellTags;
                dest.ClearRange(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);

                var srcDataLength = cellTags.ElementCount;
                if (srcDataLength > 0) {
                    this.CopySparseMatrix(this.cellTags, dest, fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                }
            }

        } else {
            // Within the same model, no separate clearing is done. Each matrix's own CopyRange
            // takes the source rectangle, given by its first and last row and column, to the
            // toRow/toColumn origin.
            if (errorTexts) {
                if (columnAllSelecting && rowErrorTexts.UsedLength > 0) {
                    SparseArray2.CopyRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount, false);
                }

                this.cellErrorTexts.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            }

            if (notes) {
                this.cellNotes.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            }

            if (tags) {
                this.cellTags.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            }
        }
    }

        /// <summary>
        /// Walks only the stored cells of src inside the rectangle and writes them to the same
        /// offset from the destination origin. Example: fromRow 5, fromColumn 2, toRow 10, toColumn
        /// 0, so a cell at (6,3) lands at (11,1).
        /// </summary>
        private void CopySparseMatrix(SparseMatrix src, SparseMatrix dest, int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount) {
            if (src.UsedColumns > 0 || src.UsedRows > 0) {
                int targetNextRow = fromRow + rowCount;
                int targetNextColumn = fromColumn + columnCount;

                // The search starts at fromRow - 1 so that the next row found can be fromRow
                // itself. The assignment inside the condition advances i, and the loop ends at -1
                // or at the first row past the rectangle. The column loop works the same way.
                for (int i = fromRow - 1; (i = src.FindNextRow(i)) >= 0 && i < targetNextRow; ) {
                    for (int j = fromColumn - 1; (j = src.FindNextColumn(i, j)) >= 0 && j < targetNextColumn; ) {
                        dest[toRow + i - fromRow, toColumn + j - fromColumn] = src[i, j];
                    }
                }
            }
        }

        /// <summary>
        /// 範囲値を更新
        /// </summary>
        private void ApplyValueForRange(int fromRow, int fromColumn, int toRow, int toColumn, SparseMatrix buff) {

            // Indices in buff are relative to its own origin, so each stored cell (i, j) is
            // written to the worksheet at (toRow + i, toColumn + j).
            for (var i = -1; (i = buff.FindNextRow(i)) != -1;) {
                for (var j = -1; (j = buff.FindNextColumn(i, j)) != -1; ) {
                    var val = buff[i, j];

                    // Argument, format and data exceptions from SetValue are swallowed for each
                    // cell, so one rejected value does not stop the remaining writes. Any other
                    // exception type propagates.
                    try {
                        _worksheet.SetValue(toRow + i, toColumn + j, val);
                    }
                    catch (ArgumentException) {
                    }
                    catch (FormatException) {
                    }
                    catch (DataException) {
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when a copy should not proceed. For each axis, the bounds test is skipped
        /// only when both the from and to index are -1. Example: with RowCount 4, fromRow 2 and
        /// rowCount 3, the range ends at 5, past 4, so the check throws ArgumentException when
        /// fireException is set and otherwise returns true.
        /// </summary>
        internal bool ShouldStopProcessingCopy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool fireException) {

            if (fromRow != -1 || toRow != -1)
                if (0 > fromRow || fromRow + rowCount > RowCount ||
                    0 > toRow || toRow + rowCount > RowCount ||
                    0 > rowCount) {
                        if (fireException)
                            throw new ArgumentException();
                        return true;
                    }

            if (fromColumn != -1 || toColumn != -1)
                if (0 > fromColumn || fromColumn + columnCount > ColumnCount ||
                    0 > toColumn || toColumn + columnCount > ColumnCount ||
                    0 > columnCount) {
                        if (fireException)
                            throw new ArgumentException();
                        return true;
                    }

            // 負値を指定されコピーの箇所がなければ取り消す
            if (0 <= fromRow && rowCount < 1 || 0 <= fromColumn && columnCount < 1) {
                return true;
            }

            // When the source and destination origins are the same, the equal-size rectangles are
            // identical, so there is nothing to do.
            if (fromRow == toRow && fromColumn == toColumn) {
                return true;
            }

            return false;
        }


        /// <summary>
        /// The six-argument override goes through Move4DataModel with every manipulation option.
        /// That path validates the range, throwing on bad input, and delegates the move to the
        /// worksheet.
        /// </summary>
        internal override void MoveInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount) {
            this.Move4DataModel(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, ManipulationOptions.All);
        }

        /// <summary>
        /// 選択領域を同サイズの行列位置にコピーします
        /// </summary>
        internal void MoveInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions option) {
            // Copies of the arguments as passed in. c keeps the original fromColumn so that a
            // whole-row move (-1) can still be detected after the normalization below.
            int r = fromRow;
            int c = fromColumn;
            int tor = toRow;
            int toc = toColumn;
            int rc = rowCount;
            int cc = columnCount;
            try {
                // ignorePositionChange stays true for the whole operation, and the finally block
                // resets it even when an exception escapes.
                this.ignorePositionChange = true;
                bool fromColumnOrg = false;
                bool fromRowOrg = false;
                // A -1 origin is normalized to a full-axis range. fromRowOrg and fromColumnOrg
                // remember that choice for the formula handling.
                if (fromRow == -1) {
                    fromRowOrg = true;
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }
                if (fromColumn == -1) {
                    fromColumnOrg = true;
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = ColumnCount;
                }

                // Row and column formulas are handled only when the option includes Formula.
                // Notes, tags and error texts are moved regardless.
                if ((option & ManipulationOptions.Formula) == ManipulationOptions.Formula) {
                    var shouldChangedColumnFormulaColumns = new List<int>();
                    var shouldChangedRowFormulaRows = new List<int>();
                    // When whole columns move, the column-formula entries themselves move to
                    // toColumn. For a partial column, the columns that carry a formula are only
                    // recorded for the conversion step below.
                    if (columnFormulas.DataLength > 0 && !fromColumnOrg) {
                        //移動先に配列数式を計算する必要がある
                        if (fromRowOrg) {
                            SparseArray<RowColumnFormulaWrapGCExpression>.Move(columnFormulas, fromColumn, columnFormulas, toColumn, columnCount);
                        } else {
                            // Starting at fromColumn - 1 lets NextNonEmptyIndex return fromColumn
                            // itself. The scan stops at the first formula column outside the moved
                            // range.
                            for (var j = fromColumn - 1; (j = columnFormulas.NextNonEmptyIndex(j)) > -1 && j < fromColumn + columnCount; ) {
                                shouldChangedColumnFormulaColumns.Add(j);
                            }
                        }
                    }

                    // Same rule as for column formulas with the axes swapped. Row formulas move as
                    // entries only when whole rows move.
                    if (rowFormulas.DataLength > 0 && !fromRowOrg) {
                        if (fromColumnOrg) {
                            SparseArray<RowColumnFormulaWrapGCExpression>.Move(rowFormulas, fromRow, rowFormulas, toRow, rowCount);
                        } else {
                            for (var i = fromRow - 1; (i = rowFormulas.NextNonEmptyIndex(i)) > -1 && i <= fromRow + rowCount - 1;) {
                                shouldChangedRowFormulaRows.Add(i);
                            }
                        }
                    }

                    //配列数式を非配列数式に変換し、移動先に適用
                    foreach (var col in shouldChangedColumnFormulaColumns) {
                        // Destination cells under each recorded column formula are turned into
                        // values. Each lands at the same offset from toColumn. Example: fromColumn
                        // 3, toColumn 7 and a formula in column 4 give column 8, rows toRow to
                        // toRow + rowCount - 1.
                        ColumnFormulaToValue(toRow, toRow + rowCount - 1, toColumn + (col - fromColumn));
                    }

                    foreach (var row in shouldChangedRowFormulaRows) {
                        RowFormulaToValue(toColumn, toColumn + columnCount - 1, toRow + (row - fromRow));
                    }

                    // 配列数式を移動元に適用
                    if (!fromRowOrg && columnFormulas.DataLength > 0) {
                        // Runs after the destination conversion and calls ApplyColumnFormula over
                        // the source rectangle. It is skipped for whole-column moves, whose
                        // formula entries were already moved.
                        ApplyColumnFormula(fromRow, fromRow + rowCount - 1, fromColumn, fromColumn + columnCount - 1, true, false);
                    }

                    if (!fromColumnOrg && rowFormulas.DataLength > 0) {
                        ApplyRowFormula(fromRow, fromRow + rowCount - 1, fromColumn, fromColumn + columnCount - 1, true);
                    }

                }
                
                // c is the original fromColumn, so this runs only when whole rows are moved. In
                // that case the row-level error texts are cut from the source rows and placed at
                // the destination rows.
                if (c == -1) {
                    SparseArray2.CutRange(this.rowErrorTexts, fromRow, this.rowErrorTexts, toRow, rowCount);
                }

                // Notes, error texts and tags are moved together as the same rectangle. The step
                // is skipped when either count is zero, for example when a whole axis of an empty
                // sheet was selected.
                if (rowCount != 0 && columnCount != 0) {
                    this.cellNotes.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                    this.cellErrorTexts.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                    this.cellTags.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                }
            }
            catch {
                throw;
            }
            finally {
                this.ignorePositionChange = false;
            }
        }

        /// <summary>
        /// Returns true when the worksheet move succeeded or when nothing had to move. Returns
        /// false when the stop check ends the move early or when an exception is thrown inside the
        /// try block. Validation exceptions from ShouldStopProcessingMove are raised before the try
        /// and reach the caller.
        /// </summary>
        private bool Move4DataModel(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, ManipulationOptions option) {
            bool moveWorkSheet = false;
            if (this.ShouldStopProcessingMove(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true)) {
                return moveWorkSheet;
            }
            try {
                this.ignorePositionChange = true;

                if (rowCount != 0 && columnCount != 0) {
                    // The worksheet receives the raw arguments, including any -1. An unsuccessful
                    // result takes its message from Details, or from a resource string when
                    // Details is null, and is thrown. Because this happens inside the try, the
                    // catch below turns the failure into a false return.
                    var result = _worksheet.Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, option) as ActionResult<object>;
                    if (!result.Success) {
                        moveWorkSheet = false;
                        var exceptionMsg = result.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.MoveAction");
                        ActionResultThrower.ThrowException(exceptionMsg, ActionDataExtensions.GetExceptionType(result));
                    } else {
                        moveWorkSheet = true;
                    }
                } else {
                   // With a zero row or column count, the worksheet is not called and the move
                   // counts as done.
                   moveWorkSheet = true;
                }
            }
            catch {
                moveWorkSheet = false;
            }
            finally {
                this.ignorePositionChange = false;
            }
            return moveWorkSheet;
        }

        /// <summary>
        /// Reads the values of the source rectangle into a SparseMatrix. Instead of throwing, it
        /// returns false and reports the exception's type and message through the out parameters.
        /// </summary>
        internal bool MoveDataView(int fromRow, int fromColumn, int toRow, int toColumn,
            int rowCount, int columnCount, ManipulationOptions option, out Type exceptionType, out string exceptionMsg) {
            var ret = true;
            exceptionType = null;
            exceptionMsg = null;

            try {
                this.ignorePositionChange = true;

                var allColumn = false;
                if (fromRow == -1) {
                    fromRow = 0;
                    toRow = 0;
                    rowCount = this.RowCount;
                    allColumn = true;
                }

                if (fromColumn == -1) {
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = this.ColumnCount;
                }
                var srcbuf = new SparseMatrix(rowCount, columnCount);

                for (int i = fromRow; i < fromRow + rowCount; ++i) {
                    for (int j = fromColumn; j < fromColumn + columnCount; ++j) {
                        // For a cell whose row or column is not bound to the data source, the
                        // value is read from the worksheet at the matching destination position.
                        // Bound cells are read through GetValue at the source position.
                        if (!IsRowBound(i) || !IsColumnBound(j)) {
                            srcbuf[i - fromRow, j - fromColumn] = _worksheet.GetValue(toRow + i - fromRow, toColumn + j - fromColumn);
                        } else {
                            srcbuf[i - fromRow, j - fromColumn] = GetValue(i, j);
                        }
                    }
                }
            }
            catch (Exception e) {
                exceptionType = e.GetType();
                exceptionMsg = e.Message;
                ret = false;
            }
            finally {
                this.ignorePositionChange = false;
            }

            return ret;
        }

        /// <summary>
        /// Moves only notes, error texts and tags. It does no validation and no -1 normalization,
        /// so the indices are used exactly as given.
        /// </summary>
        internal void MoveNonSCData(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount) {
            cellNotes.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            cellErrorTexts.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            cellTags.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
        }

        /// <summary>
        /// Applies the same rules as ShouldStopProcessingCopy: bounds per axis unless both indices
        /// are -1, counts below 1 on a concrete axis, and identical origins.
        /// </summary>
        internal bool ShouldStopProcessingMove(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount,
            int columnCount, bool fireException) {
            if (fromRow != -1 || toRow != -1)
                if (0 > fromRow || fromRow + rowCount > RowCount ||
                    0 > toRow || toRow + rowCount > RowCount ||
                    0 > rowCount) {
                    if (fireException)
                        throw new ArgumentException();
                    return true;
                }

            if (fromColumn != -1 || toColumn != -1)
                if (0 > fromColumn || fromColumn + columnCount > ColumnCount ||
                    0 > toColumn || toColumn + columnCount > ColumnCount ||
                    0 > columnCount) {
                    if (fireException)
                        throw new ArgumentException();
                    return true;
                }

            // 負値を指定されコピーの箇所がなければ取り消す
            if (0 <= fromRow && rowCount < 1 || 0 <= fromColumn && columnCount < 1) {
                return true;
            }

            if (fromRow == toRow && fromColumn == toColumn) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The public swap path uses every manipulation option and ignores whether the worksheet
        /// swap actually ran.
        /// </summary>
        internal override void SwapInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount) {
            bool moveWorkSheet;
            this.SwapInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, ManipulationOptions.All, out moveWorkSheet);
        }

        /// <summary>
        /// moveWorkSheet becomes true only after the worksheet swap succeeds. It stays false when
        /// the stop check or an overlap ends the call early. There is no catch, so exceptions reach
        /// the caller after the flag is reset.
        /// </summary>
        internal void SwapInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount,ManipulationOptions option, out bool moveWorkSheet) {
            moveWorkSheet = false;
            // Note the argument order of ShouldStopProcessingSwap: both counts come before the
            // destination indices.
            if (ShouldStopProcessingSwap(fromRow, fromColumn, rowCount, columnCount, toRow, toColumn, true)) {
                return;
            }

            // The original arguments are kept because the worksheet Swap receives them
            // un-normalized and with the destination first.
            int r = fromRow;
            int c = fromColumn;
            int tor = toRow;
            int toc = toColumn;
            int rc = rowCount;
            int cc = columnCount;
            try {
                this.ignorePositionChange = true;

                var fromColumnOrg = false;
                var fromRowOrg = false;
                if (fromRow == -1) {
                    fromRowOrg = true;
                    fromRow = 0;
                    toRow = 0;
                    rowCount = RowCount;
                }
                if (fromColumn == -1) {
                    fromColumnOrg = true;
                    fromColumn = 0;
                    toColumn = 0;
                    columnCount = ColumnCount;
                }

                //check overlap
                if (toColumn < (fromColumn + columnCount) && fromColumn < (toColumn + columnCount) &&
                    toRow < (fromRow + rowCount) && fromRow < (toRow + rowCount)) {
                    return;
                }

                if (toColumn <= fromColumn && fromColumn < (toColumn + columnCount) &&
                    toRow <= fromRow && fromRow < (toRow + rowCount)) {
                    return;
                }

                //ArrayFormulaに対してのみ情報サーブする
                valuessrc = new object[rowCount, columnCount];
                // Both buffers are fields, reallocated for every swap at the rectangle's size. A
                // cell stays null unless it holds an array formula at capture time.
                valuesdest = new object[rowCount, columnCount];

                // Values are captured only for a concrete rectangle, neither whole rows nor whole
                // columns, and only when the model has any row or column formula.
                if (!fromRowOrg && !fromColumnOrg) {
                    if (columnFormulas.DataLength > 0 || rowFormulas.DataLength > 0) {
                        // copy値を先に保存
                        for (var j = fromColumn - 1; (j = columnFormulas.NextNonEmptyIndex(j)) != -1 && j < fromColumn + columnCount; ) {
                            // Each source column with a column formula is scanned over every moved
                            // row. A value is saved only where the worksheet expression is a
                            // RowColumnFormulaWrapGCExpression.
                            for (var i = fromRow; i < fromRow + rowCount; ++i) {
                                if (_worksheet.GetExpression(i, j) is RowColumnFormulaWrapGCExpression) {//ArrayFormula
                                    valuessrc[i - fromRow, j - fromColumn] = GetValue(i, j);
                                }
                            }
                        }

                        for (var i = fromRow - 1; (i = rowFormulas.NextNonEmptyIndex(i)) != -1 && i < fromRow + rowCount; ) {
                            for (var j = fromColumn; j < fromColumn + columnCount; ++j) {
                                // The row-formula pass fills only cells not already captured, so a
                                // cell covered by both kinds keeps the value from the column pass.
                                if (valuessrc[i - fromRow, j - fromColumn] == null) {
                                    if (_worksheet.GetExpression(i, j) is RowColumnFormulaWrapGCExpression) {
                                        valuessrc[i - fromRow, j - fromColumn] = GetValue(i, j);
                                    }
                                }
                            }
                        }

                        // paste値を先に保存
                        for (var j = toColumn - 1; (j = columnFormulas.NextNonEmptyIndex(j)) != -1 && j < toColumn + columnCount; ) {
                            // The same two passes are run over the destination rectangle, storing
                            // into valuesdest with offsets from toRow and toColumn.
                            for (var i = toRow; i < toRow + rowCount; ++i) {
                                if (_worksheet.GetExpression(i, j) is RowColumnFormulaWrapGCExpression) {//ArrayFormula
                                    valuesdest[i - toRow, j - toColumn] = GetValue(i, j);
                                }
                            }
                        }

                        if (!fromColumnOrg) {
                            for (var i = toRow - 1; (i = rowFormulas.NextNonEmptyIndex(i)) != -1 && i < toRow + rowCount; ) {
                                for (var j = toColumn; j < toColumn + columnCount; ++j) {
                                    if (valuesdest[i - toRow, j - toColumn] == null) {
                                        if (_worksheet.GetExpression(i, j) is RowColumnFormulaWrapGCExpression) {
                                            valuesdest[i - toRow, j - toColumn] = GetValue(i, j);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                ActionResult<object> result;
                // A failed swap result is thrown with its Details, or a resource message when
                // Details is null. The finally block still clears ignorePositionChange.
                if (!(result = _worksheet.Swap(tor, toc, r, c, rc, cc, option) as ActionResult<object>).Success) {
                    var exceptionMsg = result.Details ?? SpreadResources.Strings.GetString("Exception.NotSuccess.SwapAction");
                    ActionResultThrower.ThrowException(exceptionMsg, ActionDataExtensions.GetExceptionType(result));
                }
                moveWorkSheet = true;
            }
            finally {
                this.ignorePositionChange = false;
            }
        }

        /// <summary>
        /// Applies the same checks as the move variant, and also stops when the sheet has no rows
        /// or no columns.
        /// </summary>
        internal bool ShouldStopProcessingSwap(int fromRow, int fromColumn, int rowCount, int columnCount, int toRow, int toColumn, bool fireException) {

            if (fromRow != -1 || toRow != -1)
                if (0 > fromRow || fromRow + rowCount > RowCount ||
                    0 > toRow || toRow + rowCount > RowCount ||
                    0 > rowCount) {
                    if (fireException)
                        throw new ArgumentException();
                    return true;
                }

            if (fromColumn != -1 || toColumn != -1)
                if (0 > fromColumn || fromColumn + columnCount > ColumnCount ||
                    0 > toColumn || toColumn + columnCount > ColumnCount ||
                    0 > columnCount) {
                    if (fireException)
                        throw new ArgumentException();
                    return true;
                }

            // 負値を指定されコピーの箇所がなければ取り消す
            if (0 <= fromRow && rowCount < 1 || 0 <= fromColumn && columnCount < 1) {
                return true;
            }

            if (fromRow == toRow && fromColumn == toColumn) {
                return true;
            }
            // Reached, for example, when both origins are -1 on an empty sheet, where the earlier
            // bound checks pass.
            if (this.RowCount == 0 || this.ColumnCount == 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether a model row holds anything. Bound data is checked first, then the
        /// presence of any column formula, then the worksheet cells together with the included
        /// kinds of extra content.
        /// </summary>
        internal override bool IsRowUsedInternal(int row, bool includeFormula, bool includeTag, bool includeNote, bool includeErrorText) {
            // A data row of -1 means the model row is not bound to a data record, so the
            // bound-data checks are skipped.
            var datarow = GetDataRowFromModelRow(row);

            if (datarow != -1) {
                var view = GetDataRow(datarow);
                var cnt = ColumnCount;

                int dataColumn;
                object value;

                // Without a row view, the value is read from the list source item through its
                // property descriptors.
                if (view == null) {
                    var list = GetListSource();
                    if (list != null) {
                        var obj = list[datarow];
                        if(obj != null) {
                            if (this.ItemPropertyCount == 0) {
                                // データソースがあっても存在しないレコードを表示されないページは後ろ行にはじめて値を設定すると
                                // ItemProperties をnullで取得することになる。
                                // なので、値があるという判断を行い、MoveNextNonEmptyRow などの先でデータ行指定を行うようにする
                                return true;
                            } else {
                                // Descriptors are indexed by the mapped data column. Model columns
                                // that map outside the descriptor count are skipped.
                                var descrs = TypeDescriptor.GetProperties(obj);
                                for (var i = 0; i < cnt; i ++) {
                                    dataColumn = GetDataColumnFromModelColumn(i);
                                    if (0 <= dataColumn && dataColumn < descrs.Count) {
                                        value = descrs[dataColumn].GetValue(obj);
                                        if (null != value && value != DBNull.Value)
                                            return true;
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    // With a row view, the row is used as soon as any mapped column holds a value
                    // that is neither null nor DBNull.
                    for (var i = 0; i < cnt; i++) {
                        dataColumn = GetDataColumnFromModelColumn(i);
                        if (dataColumn != -1) {
                            value = view[dataColumn];

                            if (null != value && value != DBNull.Value)
                                return true;
                        }
                    }
                }
            }

            // When formulas are included, any column formula makes every row count as used, even a
            // row outside the model's range.
            if (includeFormula) {
                if (columnFormulas.DataLength > 0)
                    return true;
            }

            // An in-range row is empty only when the worksheet has no cell data and every included
            // kind is absent. Excluded kinds are ignored. Example: with includeTag false, a row
            // holding only a tag returns false.
            if (0 <= row && row < this.RowCount) {
                //note,tag,errorTextによってはカウントされなければならない行、カウントされてはいけない行がSparseArrayでは判別できないのでそのまま行数判別する
                if (!_worksheet.HasAnyCellInRowGotData(row, false) &&
                    (!includeFormula || rowFormulas.DataLength <= 0 || rowFormulas[row] == null) &&
                    (!includeTag || this.cellTags.GetRowCount(row) <= 0) &&
                    (!includeNote || this.cellNotes.GetRowCount(row) <= 0) &&
                    (!includeErrorText || this.cellErrorTexts.GetRowCount(row) <= 0)){
                    return false;
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// 先頭も含めて空きセルを走査する
        /// </summary>
        internal override int NextNonEmptyRow(int row, bool ignoreRowFormula)
        {
            //行単位で検索すると条件によってインデックスリストを逆転して検索する必要がある場合があるため  
            var datarow = -1;

            // The data-source candidate is the first index after row whose entry in the row-index
            // list is not -1.
            if (this.DataSource != null) {
                var iman = (CustomDataManager)_worksheet.DataManager;
                var rowlist = iman.getRowIndexs();//dataSourceの行数と一致するのでここではコピーしない。

                for (var i = row + 1; i < rowlist.Count; i++) {
                    if (rowlist[i] != -1) {
                        datarow = i;
                        break;
                    }
                }
            }
            // For starts from -1 to RowCount - 1, the six slots each hold the next row from one
            // store, or -1 for none. The fields ignoreFormula, ignoreTag, ignoreNote and
            // ignoreErrorText choose which slots are filled.
            if (-1 <= row && row < RowCount) {
                var buff = new int[]{ -1, -1, -1, -1, -1, -1 };

                if (ignoreFormula) {
                    buff[0] = _worksheet.NextNonEmptyDataRow(row, false);
                }
                else {
                    var r = _worksheet.NextNonEmptyDataRow(row, false);

                    // Skips rows that carry a row formula but have no cell data, and rows with no
                    // non-empty column. It keeps the first row that has real data.
                    while (r != -1) {
                        // 配列数式はValuesCalculated上はNextNonEmptyDataRowで設定された行が空扱いになる可能性がある
                        if (rowFormulas[r] != null && (_worksheet.HasAnyCellInRowGotData(r, true) == false)) {
                            r = _worksheet.NextNonEmptyDataRow(r, false);
                        } else {
                            var c = _worksheet.NextNonEmptyDataColumnInRow(r, -1, false);
                            if (c != -1)
                                break;
                            r = _worksheet.NextNonEmptyDataRow(r, false);
                        }
                    }
                    buff[0] = r;
                }

                if (!ignoreTag) {
                    buff[1] = this.cellTags.FindNextRow(row);
                }
                if (!ignoreNote) {
                    buff[2] = this.cellNotes.FindNextRow(row);
                }
                if (!ignoreFormula) {
                    var dummy = _worksheet.NextNonEmptyDataRow(row, true);//テンプレ値のみセットされていてかつ行式のみありの対応
                    buff[3] = dummy;

                    // Merges the data-row result with the next row-formula row, where -1 means
                    // none. Example: dummy 7 and valRow 4 give 4. dummy -1 and valRow 4 also give
                    // 4.
                    if (!ignoreRowFormula) {
                        var valRow=-1;
                        if (rowFormulas != null && rowFormulas.DataLength > 0) {
                            valRow = rowFormulas.NextNonEmptyIndex(row);
                        }
                        if (dummy == -1 && valRow == -1) {
                            buff[3] = -1;
                        } else if (valRow == -1) {
                            buff[3] = dummy;
                        } else if (dummy == -1) {
                            buff[3] = valRow;
                        } else {
                            buff[3] = Math.Min(valRow, dummy);
                        }
                    }

                }
                if (!ignoreErrorText) {
                    buff[4] = this.cellErrorTexts.FindNextRow(row);
                    // The row-level error texts are searched as well as the per-cell ones.
                    buff[5] = this.rowErrorTexts.GetNextNonNull(row);
                }

                // The result is the smallest candidate that is not -1, including the data-source
                // one. Example: datarow 9 and slots 6, -1, 3 give 3. For an out-of-range row, only
                // the data-source candidate can be returned.
                for (int i = 0; i < buff.Length; i++) {
                    if (buff[i] != -1) {
                        if (datarow == -1 || (buff[i] < datarow)) {
                            datarow = buff[i];
                        }
                    }
                }
            }
            return datarow;
        }
        /// <summary>
        /// 先頭も含めて空きセルを走査する
        /// </summary>
        internal override int NextNonEmptyRowFormulaInternal(int row)
        {
            // Returns -1 when there are no row formulas; otherwise returns the next row-formula
            // index after row.
            if (rowFormulas == null || rowFormulas.DataLength == 0)
                return -1;

            return rowFormulas.NextNonEmptyIndex(row);
        }

        /// <summary>
        /// 先頭も含めて空きセルを走査する
        /// </summary>
        internal override int NextNonEmptyColumnFormulaInternal(int column)
        {
            // Returns -1 when there are no column formulas; otherwise returns the next
            // column-formula index after column.
            if (columnFormulas == null || columnFormulas.DataLength == 0)
                return -1;
            return columnFormulas.NextNonEmptyIndex(column);
        }
        /// <summary>
        /// 先頭も含めて空きセルを走査する
        /// </summary>
        internal override int PreviousNonEmptyRow(int row, bool ignoreRowFormula)
        {
            //行単位で検索すると条件によってインデックスリストを逆転して検索する必要がある場合があるため  
            var datarow = -1;

            // Scans the row-index list backward for the nearest entry before row whose value is
            // not -1.
            if (this.DataSource != null) {
                var iman = (CustomDataManager)_worksheet.DataManager;
                var rowlist = iman.getRowIndexs();//dataSourceの行数と一致するのでここではコピーしない。

                // For row -1 this loop does not run. For a row at or beyond the length of the row
                // list, the search starts at the last entry of the list.
                for (var i = Math.Min(row - 1, rowlist.Count - 1); i >= 0; i--) {
                    if (rowlist[i] != -1) {
                        datarow = i;
                        break;
                    }
                }
            }

            // Mirrors NextNonEmptyRow, searching backward with the same six slots and exclusion
            // fields.
            if (-1 <= row && row < RowCount) {
                var buff = new int[] { -1, -1, -1, -1, -1, -1 };
                if (ignoreFormula) {
                    buff[0] = _worksheet.PreviousNonEmptyRowInDataStorage(row, false);
                } else {
                    var r = _worksheet.PreviousNonEmptyRowInDataStorage(row, false);

                    while (r != -1) {
                        // 配列数式はValuesCalculated上はNextNonEmptyDataRowで設定された行が空扱いになる可能性がある
                        if (rowFormulas[r] != null && rowFormulas[r].ToString() != string.Empty && (_worksheet.HasAnyCellInRowGotData(r, true) == false)) {
                            r = _worksheet.PreviousNonEmptyRowInDataStorage(r, false);
                        } else {
                            var c = _worksheet.PreviousNonEmptyColumnInRowInDataStorage(r, -1, false);
                            if (c != -1)
                                break;
                            r = _worksheet.PreviousNonEmptyRowInDataStorage(r, false);
                        }
                    }

                    buff[0] = r;
                }

                if (!ignoreTag) {
                    buff[1] = this.cellTags.FindPreviousRow(row);
                }
                if (!ignoreNote) {
                    buff[2] = this.cellNotes.FindPreviousRow(row);
                }
                if (!ignoreFormula) {
                    var dumy = _worksheet.PreviousNonEmptyRowInDataStorage(row, true);//テンプレ値のみセットされていてかつ行式のみありの対応
                    buff[3] = dumy;
                    if (!ignoreRowFormula && rowFormulas != null && rowFormulas.DataLength > 0) {
                        // Math.Max works because -1 is below every index. Example: -1 and 5 give
                        // 5.
                        buff[3] = Math.Max(rowFormulas.PreviousNonEmptyIndex(row), dumy);
                    }
                }
                if (!ignoreErrorText) {
                    buff[4] = this.cellErrorTexts.FindPreviousRow(row);
                    buff[5] = this.rowErrorTexts.GetPreviousNonNull(row);
                }

                // Keeps the largest candidate that is not -1, so the nearest content before row
                // wins.
                for (int i = 0; i < buff.Length; i++) {
                    if (buff[i] != -1) {
                        var bBuffIsGreater = (datarow == -1 || buff[i] > datarow);
                        if (bBuffIsGreater)
                            datarow = buff[i];
                    }
                }
            }
            return datarow;
        }

        /// <summary>
        /// Replaces the four exclusion fields with the flags in excludeContents and returns their
        /// previous values, so the caller can restore them by passing that result back.
        /// </summary>
        private ExcludeContents ApplyExcludeContentsToStates(ExcludeContents excludeContents) {
            var ret = ExcludeContents.None;

            ret |= this.ignoreFormula ? ExcludeContents.Formula : ExcludeContents.None;
            ret |= this.ignoreNote ? ExcludeContents.Note : ExcludeContents.None;
            ret |= this.ignoreTag ? ExcludeContents.Tag : ExcludeContents.None;
            ret |= this.ignoreErrorText ? ExcludeContents.ErrorText : ExcludeContents.None;

            this.ignoreFormula = (excludeContents & ExcludeContents.Formula) == ExcludeContents.Formula;
            this.ignoreNote = (excludeContents & ExcludeContents.Note) == ExcludeContents.Note;
            this.ignoreTag = (excludeContents & ExcludeContents.Tag) == ExcludeContents.Tag;
            this.ignoreErrorText = (excludeContents & ExcludeContents.ErrorText) == ExcludeContents.ErrorText;

            return ret;
        }

        /// <summary>
        /// Packs the four exclusion fields into ExcludeContents flags without changing them.
        /// </summary>
        internal override ExcludeContents GetExcludeContentsFromStates() {
            var ret = ExcludeContents.None;

            ret |= this.ignoreFormula ? ExcludeContents.Formula : ExcludeContents.None;
            ret |= this.ignoreNote ? ExcludeContents.Note : ExcludeContents.None;
            ret |= this.ignoreTag ? ExcludeContents.Tag : ExcludeContents.None;
            ret |= this.ignoreErrorText ? ExcludeContents.ErrorText : ExcludeContents.None;

            return ret;

        }
        #endregion SC Specified
    }
}
