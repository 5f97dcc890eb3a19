/*
 * Maps a sheet model's calculation settings and its row and column edits onto a worksheet object
 * and the calculation engine of that worksheet's workbook set. Reference style, calculation mode,
 * iteration and convergence settings are read from and written to that engine, not stored per
 * sheet. The insert, remove, clear and copy methods check their indexes and raise guard flags such
 * as ignorePositionChange, ignoreListChange and inClearModelData for the call. They then hand the
 * work to the worksheet and turn a failed ActionResult into an exception through
 * ActionExceptions.ThrowException. finally blocks reset the flags. Row and column formulas, held
 * in the rowFormulas and columnFormulas sparse arrays, are cleared when a whole line is cleared
 * and otherwise re-applied to the cells that were emptied.
 */
using FarPoint.CalcEngine;
using FarPoint.Excel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.Model
{
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
    {
        /// <summary>
        /// Builds a table that maps each name from GetCustomNameEnumerator to the result of
        /// GetCustomFunction for it. Keys compare case-insensitively under the current culture.
        /// Hashtable.Add throws ArgumentException when two names differ only in case.
        /// </summary>
        internal override Hashtable GetCustomNames()
        {
            Hashtable result = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            IEnumerator custumNameEnumerator = GetCustomNameEnumerator();
            while (custumNameEnumerator.MoveNext())
            {
                result.Add(custumNameEnumerator.Current, GetCustomFunction((string)custumNameEnumerator.Current));
            }
            return result;
        }

        /// <summary>
        /// The getter reads the engine's style. The setter only raises RaiseReferenceStyleChanged
        /// when the new style differs from the engine's, so assigning the current style does not
        /// notify.
        /// </summary>
        internal override ReferenceStyle ReferenceStyleInternal
        {
            get
            {
                // Goes through ReferenceStyleSC, so a worksheet without a workbook set reads as
                // the zero value of the style enum instead of failing.
                return (ReferenceStyle)ReferenceStyleSC;
            }
            set
            {
                // The two ReferenceStyle enums are converted by their underlying integer value.
                GrapeCity.Spreadsheet.ReferenceStyle newValue = (GrapeCity.Spreadsheet.ReferenceStyle)value;

                if (newValue != _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle)
                {
                    ReferenceStyleSC = newValue;
                    RaiseReferenceStyleChanged();
                }
            }
        }
        /// <summary>
        /// Reads the reference style from the workbook set's calculation engine, or returns the
        /// zero value of the enum when the worksheet has no workbook set. The setter writes to the
        /// engine only when the value differs from the engine's current style.
        /// </summary>
        internal GrapeCity.Spreadsheet.ReferenceStyle ReferenceStyleSC
        {
            get
            {
                GrapeCity.Spreadsheet.WorkbookSet tmpWb = _worksheet.WorkbookSet;
                if (tmpWb != null) return tmpWb.CalculationEngine.ReferenceStyle;
                else return (GrapeCity.Spreadsheet.ReferenceStyle)0;
            }
            set
            {
                if (value != _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle)
                    _worksheet.WorkbookSet.CalculationEngine.ReferenceStyle = value;
            }
        }
        /// <summary>
        /// Passes straight through to the engine's Calculation setting. AutoCalculationInternal
        /// treats any nonzero value as automatic.
        /// </summary>
        private GrapeCity.Spreadsheet.Calculation CalculationMode
        {
            get
            {
                return _worksheet.WorkbookSet.CalculationEngine.Calculation;
            }
            set
            {
                _worksheet.WorkbookSet.CalculationEngine.Calculation = value;
            }
        }
        /// <summary>
        /// Resets one cell to the row or column formula that covers it, or clears its value when
        /// neither applies. A cell whose expression is already a RowColumnFormulaWrapGCExpression
        /// is left unchanged. The row formula is checked first, so it wins over a column formula.
        /// For example, if row 3 and column 5 both have formulas, ClearValue(3, 5) puts row 3's
        /// formula in the cell.
        /// </summary>
        internal void ClearValue(int row, int column)
        {
            if (_worksheet.GetExpression(row, column) is RowColumnFormulaWrapGCExpression)
                return;

            RowColumnFormulaWrapGCExpression expr;
            // The DataLength checks skip the lookup entirely when no row or column formula has
            // ever been stored.
            if (rowFormulas.DataLength > 0)
            {
                if ((expr = rowFormulas[row]) != null)
                {
                    _worksheet.SetExpression(row, column, row, column, expr, false, true);
                    return;
                }
            }

            if (columnFormulas.DataLength > 0)
            {
                if ((expr = columnFormulas[column]) != null)
                {
                    _worksheet.SetExpression(row, column, row, column, expr, false, true);
                    return;
                }
            }

            // The cast to string picks the string overload of SetValue, so a null value is written
            // and the cell's content is cleared.
            SetValue(row, column, (string)null);
        }

        /// <summary>
        /// The getter reports true for any engine mode other than zero. The setter always asks
        /// SetAutoCalculation to recalculate when automatic mode is switched on.
        /// </summary>
        internal override bool AutoCalculationInternal
        {
            get
            {
                return CalculationMode != 0;
            }

            set
            {
                SetAutoCalculation(true, value);
            }
        }

        /// <summary>
        /// Switching on acts only when the engine is not already Automatic. It then sets Automatic
        /// and, when reCalculate is true, runs _worksheet.Calculate(false, false) so that values
        /// edited under manual mode are recomputed. Setting Automatic while already Automatic
        /// triggers no calculation. Switching off always sets Manual and never recalculates.
        /// </summary>
        void SetAutoCalculation(bool reCalculate, bool autoCalculation)
        {
            CalculationEngine calculationEngineSC = _worksheet.WorkbookSet.CalculationEngine;

            if (autoCalculation)
            {
                if (calculationEngineSC.Calculation != GrapeCity.Spreadsheet.Calculation.Automatic)
                {
                    calculationEngineSC.Calculation = GrapeCity.Spreadsheet.Calculation.Automatic;

                    if (reCalculate)
                        _worksheet.Calculate(false, false);
                }
            }
            else
            {
                calculationEngineSC.Calculation = GrapeCity.Spreadsheet.Calculation.Manual;
            }
        }

        internal override bool IterationInternal
        {
            get
            {
                return _worksheet.WorkbookSet.CalculationEngine.EnableIterativeCalculation;
            }

            set
            {
                _worksheet.WorkbookSet.CalculationEngine.EnableIterativeCalculation = value;
            }
        }

        /// <summary>
        /// The setter accepts 0 through 32767 inclusive. For example, -1 or 32768 throws
        /// ArgumentOutOfRangeException before the engine is touched.
        /// </summary>
        internal override int MaximumIterationsInternal
        {
            get
            {
                return _worksheet.WorkbookSet.CalculationEngine.MaximumIterations;
            }

            set
            {
                if (value < 0 || 32767 < value)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _worksheet.WorkbookSet.CalculationEngine.MaximumIterations = value;
            }
        }

        /// <summary>
        /// A negative value throws before the engine is changed. Zero is accepted.
        /// </summary>
        internal override double MaximumChangeInternal
        {
            get
            {
                return _worksheet.WorkbookSet.CalculationEngine.MaximumChange;
            }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _worksheet.WorkbookSet.CalculationEngine.MaximumChange = value;
            }
        }

        /// <summary>
        /// Backed only by the unionedChangeCellRange field. Assigning the value it already holds
        /// does nothing.
        /// </summary>
        internal override bool UnionedChangeCellRangeInternal
        {
            get
            {
                return unionedChangeCellRange;
            }
            set
            {
                if (unionedChangeCellRange != value)
                {
                    unionedChangeCellRange = value;
                }
            }
        }

        /// <summary>
        /// column may equal ColumnCount, which appends at the right edge. With 10 columns, column
        /// 10 is accepted and 11 throws. count must be at least 1.
        /// </summary>
        internal override void AddColumnsInternal(int column, int count)
        {
            int colCount = this.ColumnCount;
            if (column < 0 || colCount < column)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            try
            {
                // Raised for the whole insert and exposed through
                // IDataSourceSupport1.IgnorePositionChange. The finally block sets it back to
                // false, not to its earlier value.
                ignorePositionChange = true;
                int oldColumnCount = colCount;
                int oldRowCount = this.RowCount;
                ActionResult<object> result = _worksheet.InsertColumns(column, count) as ActionResult<object>;
                if (result.Success)
                {
                    // columnFormulas is shifted here only when the sheet had no rows or no columns
                    // before the insert.
                    if (oldRowCount == 0 || oldColumnCount == 0)
                    {
                        columnFormulas.InsertRange(column, count);
                    }
                    return;
                }
                else
                {
                    // A failed insert throws with the result's Details text, or a resource message
                    // when Details is null. The exception type comes from
                    // result.GetExceptionType().
                    string message = result.Details ?? SpreadResources.ResourceStrings2.GetString("SheetView.CannotAddColumns");
                    ActionExceptions.ThrowException(message, result.GetExceptionType());
                }
            }
            finally
            {
                ignorePositionChange = false;
            }
        }

        /// <summary>
        /// Indexes the DataView with the model row number directly, without GetDataRowFromModelRow.
        /// It returns null for a row outside the sheet, when there is no DataView, or when the row
        /// is past the view's count.
        /// </summary>
        internal override DataRowView GetDataRowInternal(int row)
        {
            if (row >= 0 && row < this.RowCount)
            {
                DataView dataView = GetDataView();
                if (dataView != null && row < dataView.Count)
                {
                    return dataView[row];
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the model row to a data row index first, then tries the DataView and, if that gives
        /// nothing, the list source. A negative mapped index returns null. So does a list item that
        /// does not implement IEditableObject.
        /// </summary>
        internal override IEditableObject GetItemInternal(int row)
        {
            if (row >= 0 && row < this.RowCount)
            {
                int dataRowRowIndex = GetDataRowFromModelRow(row);

                DataView dataView = GetDataView();
                if ((dataView != null) && (dataRowRowIndex >= 0) && (dataRowRowIndex < dataView.Count))
                {
                    return dataView[dataRowRowIndex];
                }

                IList list = GetListSource();
                if ((list != null) && (dataRowRowIndex >= 0) && (dataRowRowIndex < list.Count))
                {
                    return list[dataRowRowIndex] as IEditableObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing when there is no worksheet or workbook set. Otherwise the data manager
        /// performs the add.
        /// </summary>
        internal override void AddRowToDataSourceInternal(int row, bool autoFillData)
        {
            if (_worksheet == null || _worksheet.WorkbookSet == null) return;
            _worksheet.DataManager.AddRowToDataSource(row, autoFillData);
        }

        /// <summary>
        /// Returns null for any cell outside the current row and column counts instead of asking
        /// the worksheet.
        /// </summary>
        internal override object GetUnboundValueInternal(int row, int column)
        {
            if (0 <= row && row < RowCount
                && 0 <= column && column < ColumnCount)
            {
                return _worksheet.GetUnboundValue(row, column);
            }

            return null;
        }

        /// <summary>
        /// Reports unbound when there is no worksheet or workbook set to ask.
        /// </summary>
        internal override bool IsRowBoundInternal(int row)
        {
            if (_worksheet == null || _worksheet.WorkbookSet == null) return false;
            return _worksheet.DataManager.IsRowBound(row);
        }

        /// <summary>
        /// row may equal RowCount, which appends at the end. count must be at least 1. The insert
        /// is passed on with the same index as the table row, updating the data source, as a bound
        /// row.
        /// </summary>
        internal override void AddRowsInternal(int row, int count)
        {
            if (row < 0 || this.RowCount < row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            AddRows(row, count, row, true, true);
        }

        /// <summary>
        /// The add and remove methods here set this true for their duration and back to false
        /// afterwards. Data-source code can read it through the interface.
        /// </summary>
        bool IDataSourceSupport1.IgnorePositionChange
        {
            get
            {
                return ignorePositionChange;
            }
        }

        /// <summary>
        /// Inserts rows through the worksheet or the data manager. The request's options are kept
        /// in fields while the insert runs. When updateDataSource is false the call is lenient: a
        /// count of 0 or less returns quietly, and a start outside 0..RowCount is moved to the end.
        /// For example, with 5 rows a request for row 9 inserts at row 5.
        /// </summary>
        internal override void AddRows(int row, int count, int tableRowIndex, bool updateDataSource, bool boundRow)
        {
            int oldRowCount = this.RowCount;

            // ignoreUpdateDataSource stays false while the insert runs. The finally block sets it
            // to true again.
            ignoreUpdateDataSource = false;
            // These fields keep the caller's options so that code running during the insert can
            // read them. Only _updateDataSource is reset afterwards.
            _updateDataSource = updateDataSource;
            _tableRowIndex = tableRowIndex;
            _boundRow = boundRow;

            if (!updateDataSource)
            {
                if (count <= 0)
                    return;

                if (row < 0 || row > oldRowCount)
                {
                    row = oldRowCount;
                }
            }

            // The previous ignoreListChange value is saved so that nested calls get it back, while
            // ignorePositionChange is simply reset to false.
            bool oldIgnoreListChange = ignoreListChange;

            try
            {
                ignoreListChange = true;
                ignorePositionChange = true;

                int oldColumnCount = this.ColumnCount;
                int oldRowCount2 = oldRowCount;

                ActionResult<object> result;
                // Bound rows, or a model with no data source, go through the worksheet's
                // InsertRows. Unbound rows on a bound sheet go through DataManager.AddUnboundRows.
                if (boundRow || DataSource == null)
                {
                    result = _worksheet.InsertRows(row, count) as ActionResult<object>;
                }
                else
                {
                    result = _worksheet.DataManager.AddUnboundRows(row, count) as ActionResult<object>;
                }

                if (result.Success)
                {
                    // rowFormulas is shifted here only when the sheet had no columns or no rows
                    // before the insert.
                    if (oldColumnCount == 0 || oldRowCount2 == 0)
                    {
                        rowFormulas.InsertRange(row, count);

                    }
                    return;
                }
                else
                {
                    string message = result.Details ?? SpreadResources.ResourceStrings2.GetString("SheetView.CannotAddRows");
                    ActionExceptions.ThrowException(message, result.GetExceptionType());
                }
            }
            finally
            {
                ignoreListChange = oldIgnoreListChange;
                ignorePositionChange = false;

                _updateDataSource = false;

                ignoreUpdateDataSource = true;
            }
        }

        /// <summary>
        /// row must name an existing row, count must be at least 1, and the range must end inside
        /// the sheet. With 10 rows, row 8 and count 2 are accepted, while count 3 throws for
        /// "count".
        /// </summary>
        internal override void RemoveRowsInternal(int row, int count)
        {
            if (row < 0 || this.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (this.RowCount < row + count)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            RemoveRows(row, count, true);
        }

        /// <summary>
        /// Removes rows through the worksheet with inClearModelData, ignoreListChange and
        /// ignorePositionChange raised. When updateDataSource is false the call is lenient: a start
        /// outside the sheet returns quietly, and an overlong count is cut to the rows that remain.
        /// For example, with 10 rows, row 8 and count 5 becomes count 2.
        /// </summary>
        void RemoveRows(int row, int count, bool updateDataSource)
        {
            ignoreUpdateDataSource = false;
            bool oldIgnoreListChange = ignoreListChange;
            bool oldInClearModelData = this.inClearModelData;

            _updateDataSource = updateDataSource;
            try
            {
                inClearModelData = true;
                ignoreListChange = true;
                ignorePositionChange = true;

                if (!updateDataSource)
                {
                    // This return sits inside the try, so the finally block still restores the
                    // flags.
                    if (row < 0 || row >= this.RowCount)
                    {
                        return;
                    }
                    if (row + count > this.RowCount)
                    {
                        count = this.RowCount - row;
                    }
                }

                ActionResult<object> result = _worksheet.RemoveRows(row, count, true) as ActionResult<object>;
                if (!result.Success)
                {
                    string message = result.Details ?? SpreadResources.ResourceStrings2.GetString("SheetView.CannotRemoveRows");
                    ActionExceptions.ThrowException(message, result.GetExceptionType());
                }
            }
            finally
            {
                // inClearModelData and ignoreListChange go back to their saved values.
                // ignorePositionChange and _updateDataSource are forced to false, and
                // ignoreUpdateDataSource to true.
                this.inClearModelData = oldInClearModelData;
                ignoreListChange = oldIgnoreListChange;

                _updateDataSource = false;
                ignorePositionChange = false;

                ignoreUpdateDataSource = true;
            }
        }

        /// <summary>
        /// Applies the same bounds rules as RemoveRowsInternal. For example, with 6 columns, column
        /// 4 and count 3 throws for "count". inClearModelData goes back to its saved value
        /// afterwards.
        /// </summary>
        internal override void RemoveColumnsInternal(int column, int count)
        {
            if (column < 0 || this.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (count <= 0 || this.ColumnCount < column + count)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            bool oldInClearModelData = inClearModelData;

            try
            {
                inClearModelData = true;
                ignorePositionChange = true;

                inClearModelData = true;

                ActionResult<object> result = _worksheet.RemoveColumns(column, count, true) as ActionResult<object>;
                if (!result.Success)
                {
                    string message = result.Details ?? SpreadResources.ResourceStrings2.GetString("SheetView.CannotRemoveColumns");
                    ActionExceptions.ThrowException(message, result.GetExceptionType());
                }
            }
            finally
            {
                inClearModelData = oldInClearModelData;
                ignorePositionChange = false;
            }
        }

        /// <summary>
        /// A start of -1 means the whole extent of that dimension. row -1 covers whole columns and
        /// clears their column formulas. column -1 covers whole rows and clears their row formulas
        /// and row error texts. Counts are cut at the sheet edge. After the worksheet clear
        /// succeeds, notes, tags and cell error texts in the range are removed, and any row or
        /// column formulas not cleared are re-applied to the emptied cells. For example, on 100×10,
        /// row -1, column 2, count 3 clears rows 0–99 in columns 2–4 and re-applies row formulas
        /// there.
        /// </summary>
        private void ClearModelData(int row, int column, int rowCount, int columnCount)
        {
            int oldRowCount = this.RowCount;
            int oldColumnCount = this.ColumnCount;
            if (-1 <= row && row < oldRowCount
                && -1 <= column && column < oldColumnCount)
            {
                bool rowFormulasClear = false;
                bool columnFormulasClear = false;

                if (row == -1)
                {
                    row = 0;
                    rowCount = oldRowCount;
                    columnFormulasClear = true;
                }
                else if (row + rowCount > oldRowCount)
                {
                    rowCount = oldRowCount - row;
                }
                if (column == -1)
                {
                    column = 0;
                    columnCount = oldColumnCount;
                    rowFormulasClear = true;
                }
                else if (column + columnCount > oldColumnCount)
                {
                    columnCount = oldColumnCount - column;
                }

                if (rowCount > 0 && columnCount > 0)
                {
                    try
                    {
                        inClearModelData = true;
                        if (_worksheet.Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.All) as ActionResult<object>)
                        {
                            cellNotes.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                            cellTags.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                            cellErrorTexts.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
                            if (columnFormulasClear && columnCount > 0 && columnFormulas.DataLength > 0)
                            {
                                columnFormulas.Clear(column, columnCount);
                            }
                            if (rowFormulasClear && rowCount > 0)
                            {
                                if (rowFormulas.DataLength > 0)
                                {
                                    rowFormulas.Clear(row, rowCount);
                                }
                                rowErrorTexts.ClearRange(row, rowCount);
                            }

                            if (!rowFormulasClear && rowFormulas.DataLength > 0)
                            {
                                ApplyRowFormula(row, row + rowCount - 1, column, column + columnCount - 1, true);
                            }
                            if (!columnFormulasClear && columnFormulas.DataLength > 0)
                            {
                                ApplyColumnFormula(row, row + rowCount - 1, column, column + columnCount - 1, true, false);
                            }
                        }
                    }
                    finally
                    {
                        // Set to false here, not back to a saved value.
                        inClearModelData = false;
                    }
                }
            }
        }

        internal override void ClearInternal(int row, int column, int rowCount, int columnCount)
        {
            ClearInternal(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.All);
        }

        /// <summary>
        /// The range is checked and normalized as in ClearModelData, and whole-line formula arrays
        /// are cleared before the worksheet call, so they stay cleared even if that call fails. The
        /// worksheet receives the caller's own start values and counts, changed only when a count
        /// was cut. A -1 start therefore reaches Clear and ClearShapes unchanged. The method
        /// returns true when both clears succeed or the range is empty. It throws when a failure
        /// carries Details, and returns false otherwise or when a start is out of range.
        /// </summary>
        internal bool ClearInternal(int row, int column, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options)
        {
            int oldRow = row;
            int oldColumn = column;
            int oldRowCount = rowCount;
            int oldColumnCount = columnCount;

            int rows = this.RowCount;
            int cols = this.ColumnCount;
            if (-1 <= row && row < rows
                && -1 <= column && column < cols)
            {
                bool rowFormulasClear = false;
                bool columnFormulasClear = false;

                if (row == -1)
                {
                    row = 0;
                    rowCount = rows;
                    columnFormulasClear = true;
                }
                else if (row + rowCount > rows)
                {
                    // Keeping oldRowCount in step means the worksheet sees the shortened count.
                    // For example, with 10 rows, row 5 and count 20 send count 5.
                    rowCount = rows - row;
                    oldRowCount = rowCount;
                }
                if (column == -1)
                {
                    column = 0;
                    columnCount = cols;
                    rowFormulasClear = true;
                }
                else if (column + columnCount > cols)
                {
                    columnCount = cols - column;
                    oldColumnCount = columnCount;
                }

                if (columnFormulasClear && columnCount > 0)
                {
                    columnFormulas.Clear(column, columnCount);
                }
                if (rowFormulasClear && rowCount > 0)
                {
                    rowFormulas.Clear(row, rowCount);
                }

                if (rowCount > 0 && columnCount > 0)
                {
                    try
                    {
                        ActionResult<object> success = _worksheet.Clear(oldRow, oldColumn, oldRowCount, oldColumnCount, options) as ActionResult<object>;

                        if (success.Success)
                        {
                            success = _worksheet.ClearShapes(oldRow, oldColumn, oldRowCount, oldColumnCount) as ActionResult<object>;
                            if (success.Success)
                            {
                                return true;
                            }
                        }
                        if (!string.IsNullOrEmpty(success.Details))
                        {
                            ActionExceptions.ThrowException(success.Details, success.GetExceptionType());
                            return false;
                        }

                        return false;
                    }
                    catch (Exception ex)
                    {
                        if (this.DataSource != null)
                        {
                            ((DataBindingManager)_worksheet.DataManager).DoEventInternal();
                        }

                        throw ex;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears cell data and writes DBNull into bound DataView cells. A start must be -1 or an
        /// existing index, and the matching count must be -1 with a -1 start or at least 1
        /// otherwise. Violations throw IndexOutOfRangeException with a formatted resource message.
        /// A count that runs past the edge is cut. For example, with 10 rows, row 7 and count 5
        /// become count 3, while row -1 with count 4 throws.
        /// </summary>
        public override void ClearData(int row, int column, int rowCount, int columnCount)
        {
            int rows = this.RowCount;
            int cols = this.ColumnCount;

            if (row < -1 || row >= rows)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingRowIndex"),
                    row.ToString(), rows.ToString()));

            if (column < -1 || column >= cols)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingColumnIndex"),
                    column.ToString(), cols.ToString()));

            if ((rowCount < -1) ||
                (row >= 0 && rowCount <= 0) ||
                ((row == -1) && (rowCount != -1)))
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingRowIndex"),
                    (row + rowCount - 1).ToString(), row.ToString(), rows.ToString()));

            if ((columnCount < -1) ||
                (column >= 0 && columnCount <= 0) ||
                ((column == -1) && (columnCount != -1)))
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingColumnIndex"),
                    (column + columnCount - 1).ToString(), column.ToString(), cols.ToString()));

            if (row >= 0 && row + rowCount > rows)
                rowCount = rows - row;

            if (column >= 0 && column + columnCount > cols)
                columnCount = cols - column;

            // The worksheet gets -1 starts unchanged. The DataView is written only when the clear
            // result tests true.
            if (_worksheet.Clear(row, column, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.All) as ActionResult<object>)
            {
                ClearDataView(row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// A -1 start is expanded to the full row or column range. Each model row is mapped to a
        /// DataView row, and rows that do not map into the view are skipped. A cell is set to
        /// DBNull only when its column is bound and editable and the data column allows DBNull or
        /// constraints are not enforced. A table with no DataSet counts as enforcing. A cell that
        /// holds an expression keeps its data unless isForceClear is true.
        /// </summary>
        private void ClearDataView(int row, int column, int rowCount, int columnCount, bool isForceClear = false)
        {
            if (row == -1)
            {
                row = 0;
                rowCount = this.RowCount;
            }
            if (column == -1)
            {
                column = 0;
                columnCount = this.ColumnCount;
            }

            DataView dataView = GetDataView();
            if (dataView != null)
            {
                bool enforceConstraints = dataView.Table.DataSet == null || dataView.Table.DataSet.EnforceConstraints;
                for (int r = row; r < row + rowCount; r++)
                {
                    DataRowView dataRowView = null;
                    int rowIndex = GetDataRowFromModelRow(r);
                    if (rowIndex >= 0 && rowIndex < dataView.Count)
                    {
                        dataRowView = dataView[rowIndex];
                    }
                    for (int c = column; c < column + columnCount; c++)
                    {
                        if ((dataRowView != null) && IsColumnBound(c) && IsEditable(r, c))
                        {
                            int columnIndex = GetDataColumnFromModelColumn(c);
                            FarPoint.CalcEngine.Expression expr = this.GetExpression(r, c);

                            if (dataView.Table.Columns[columnIndex].AllowDBNull || !enforceConstraints)
                            {
                                if ((expr == null) || isForceClear)
                                {
                                    dataRowView.Row[columnIndex] = DBNull.Value;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles four cases: the whole sheet, whole columns (row -1), whole rows (column -1), or
        /// a plain range. Counts are cut at the sheet edge. Whole lines drop their own row or
        /// column formulas, and the other kind of line formula is re-applied to the emptied cells.
        /// Inputs that fit no case clear nothing, but FireChanged is still raised with the
        /// arguments as received.
        /// </summary>
        public override void ClearFormulas(int row, int column, int rowCount, int columnCount)
        {
            if (-1 == row && -1 == column)
            {
                _worksheet.ClearData(0, 0, RowCount, ColumnCount, false, true);
                if (columnFormulas.DataLength > 0)
                {
                    columnFormulas.Clear(0, ColumnCount);
                }
                if (rowFormulas.DataLength > 0)
                {
                    rowFormulas.Clear(0, RowCount);
                }
            }
            else if (-1 == row && 0 <= column && column < ColumnCount)
            {
                if (column + columnCount > ColumnCount)
                {
                    columnCount = ColumnCount - column;
                }
                _worksheet.ClearData(0, column, RowCount, columnCount, false, true);
                if (columnFormulas.DataLength > 0)//can't be "rowFormulas.DataLength > 0 && columnFormulas.DataLength > 0"
                {
                    columnFormulas.Clear(column, columnCount);
                }
                if (rowFormulas.DataLength > 0)
                {
                    // Row formulas still cover these cells after the column formulas are dropped,
                    // so they are written back into the cleared columns.
                    ApplyRowFormula(0, RowCount - 1, column, column + columnCount - 1, true);
                }
            }
            else if (-1 == column && 0 <= row && row < RowCount)
            {
                if (row + rowCount > RowCount)
                {
                    rowCount = RowCount - row;
                }
                _worksheet.ClearData(row, 0, rowCount, ColumnCount, false, true);
                if (rowFormulas.DataLength > 0)
                {
                    rowFormulas.Clear(row, rowCount);
                }
                if (columnFormulas.DataLength > 0)
                {
                    // Column formulas still cover these cells after the row formulas are dropped,
                    // so they are written back into the cleared rows.
                    ApplyColumnFormula(row, row + rowCount - 1, 0, ColumnCount - 1, true, false);
                }
            }
            else if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                if (row + rowCount > RowCount)
                {
                    rowCount = RowCount - row;
                }
                if (column + columnCount > ColumnCount)
                {
                    columnCount = ColumnCount - column;
                }

                // A start inside the sheet leaves at least one row after cutting, so a zero count
                // can only come from the caller. For example, row 4 with count 0 throws, reporting
                // ending index 3.
                if (rowCount == 0)
                    throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingRowIndex"),
                    (row + rowCount - 1).ToString(), row.ToString(), RowCount.ToString()));

                if (columnCount == 0)
                    throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingColumnIndex"),
                    (column + columnCount - 1).ToString(), column.ToString(), ColumnCount.ToString()));

                _worksheet.ClearData(row, column, rowCount, columnCount, false, true);
                if (rowFormulas.DataLength > 0)//can't be "rowFormulas.DataLength > 0 && columnFormulas.DataLength > 0"
                {
                    ApplyRowFormula(row, row + rowCount - 1, column, column + columnCount - 1, true);
                }
                if (columnFormulas.DataLength > 0)
                {
                    ApplyColumnFormula(row, row + rowCount - 1, column, column + columnCount - 1, true, false);
                }
            }
            // Receives the original -1 starts and the shortened counts.
            FireChanged(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// Runs the base copy first, then copies the remaining model data from this same model into
        /// the destination range.
        /// </summary>
        private protected override void CopyCore(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            base.CopyCore(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
            CopyNonScData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount,
                this, false, true, false);
        }

        /// <summary>
        /// Copies with all manipulation options and discards the processedWorksheet flag.
        /// </summary>
        internal override void CopyInternal(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            this.CopyInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, GrapeCity.Spreadsheet.ManipulationOptions.All, false, out bool processedWorksheet);
        }

        /// <summary>
        /// processedWorksheet is true only after a successful worksheet copy. An early stop from
        /// ShouldStopProcessingCopy leaves it false. fromRow -1 means whole columns starting at row
        /// 0, and fromColumn -1 means whole rows, which also copies row error texts. Counts are
        /// then cut so that both source and destination fit. For example, with 10 columns,
        /// fromColumn 2, toColumn 7 and count 5 become count 3.
        /// </summary>
        internal void CopyInternal (int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, GrapeCity.Spreadsheet.ManipulationOptions options, bool dataModelDataOnly, out bool processedWorksheet)
        {
            processedWorksheet = false;
            if (ShouldStopProcessingCopy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true))
            {
                return;
            }

            int oldFromRow = fromRow;
            int oldFromColumn = fromColumn;
            int oldToRow = toRow;
            int oldToColumn = toColumn;
            int oldRowCount = rowCount;
            int oldColumnCount = columnCount;
            bool copyingRows = false;
            bool copyingCols = false;

            int rows = this.RowCount;
            int cols = this.ColumnCount;

            if (fromRow == -1)
            {
                fromRow = 0;
                toRow = 0;
                rowCount = rows;
                copyingRows = true;
            }
            if (fromColumn == -1)
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = cols;

                copyingCols = true;
                if (rowErrorTexts.PopulatedEnd > 0)
                {
                    SparseArray2.CopyRange(rowErrorTexts, fromRow, rowErrorTexts, toRow, rowCount, false);
                }
            }
            if (fromColumn + columnCount > cols)
            {
                columnCount = cols - fromColumn;
            }
            if (toColumn + columnCount > cols)
            {
                columnCount = cols - toColumn;
            }
            if (fromRow + rowCount > rows)
            {
                rowCount = rows - fromRow;
            }
            if (toRow + rowCount > rows)
            {
                rowCount = rows - toRow;
            }

            ActionResult<object> result;

            // With a DataView or list source, the worksheet copies with the caller's original
            // arguments and the formula arrays are left alone. Success returns, and failure
            // throws.
            if (GetDataView() != null || GetListSource() != null)
            {
                int lastRow = fromRow + rowCount;
                int lastColumn = fromColumn + columnCount;
                SparseMatrix values = new SparseMatrix(rowCount, columnCount);
                for (int r = fromRow; r < lastRow; r++)
                {
                    for (int c = fromColumn; c < lastColumn; c++)
                    {
                        values[r - fromRow, c - fromColumn] = this.GetValue(r, c);
                    }
                }

                if (result = _worksheet.Copy(oldFromRow, oldFromColumn, oldToRow, oldToColumn, oldRowCount, oldColumnCount, options, null) as ActionResult<object>)
                {
                    processedWorksheet = true;
                    return;
                }

                {
                    string message = result.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.CopyAction");
                    ActionExceptions.ThrowException(message, result.GetExceptionType());
                }
                return;
            }

            SparseMatrix values2 = new SparseMatrix(rowCount, columnCount);

            // For a plain range copy that includes formulas, the values of source cells currently
            // filled by a column formula and then by a row formula are recorded in values2. A cell
            // already recorded from a column is skipped when rows are scanned. values2 is indexed
            // relative to the top-left source cell.
            if (!copyingCols && !copyingRows && ((GrapeCity.Spreadsheet.ManipulationOptions.Formulas & options) == GrapeCity.Spreadsheet.ManipulationOptions.Formulas))
            {
                if (columnFormulas.DataLength > 0 || rowFormulas.DataLength > 0)
                {
                    // The search starts one index before the first source column, so a formula in
                    // that first column is found. Each NextNonEmptyIndex call moves past the
                    // previous index until it returns -1 or reaches the end of the range.
                    int rightBorder = fromColumn - 1;
                    int lastRow = fromRow + rowCount;
                    int lastColumn = fromColumn + columnCount;

                    int currentIndex = rightBorder;
                    while (((currentIndex = columnFormulas.NextNonEmptyIndex(currentIndex)) != -1) &&
                    currentIndex < lastColumn)
                    {
                        for (int r = fromRow; r < lastRow; r++)
                        {
                            RowColumnFormulaWrapGCExpression leftArr =
                                _worksheet.GetExpression(r, currentIndex) as RowColumnFormulaWrapGCExpression;
                            if (leftArr != null)
                            {
                                values2[r - fromRow, currentIndex - fromColumn] = this.GetValue(r, currentIndex);
                            }
                        }
                    }

                    int bottomBorder = fromRow - 1;
                    currentIndex = bottomBorder;
                    while (((currentIndex = rowFormulas.NextNonEmptyIndex(currentIndex)) != -1) &&
                        currentIndex < lastRow)
                    {
                        for (int c = fromColumn; c < lastColumn; c++)
                        {
                            if (values2[currentIndex - fromRow, c - fromColumn] == null)
                            {
                                RowColumnFormulaWrapGCExpression topArr =
                                    _worksheet.GetExpression(currentIndex, c) as RowColumnFormulaWrapGCExpression;
                                if (topArr != null)
                                {
                                    values2[currentIndex - fromRow, c - fromColumn] = this.GetValue(currentIndex, c);
                                }
                            }
                        }
                    }
                }
            }

            // The worksheet copy always uses the caller's original arguments. The formula arrays
            // and recorded values are only applied afterwards when it succeeds.
            if (result = _worksheet.Copy(oldFromRow, oldFromColumn, oldToRow, oldToColumn, oldRowCount, oldColumnCount, options, null) as ActionResult<object>)
            {
                if ((GrapeCity.Spreadsheet.ManipulationOptions.Formulas & options) == GrapeCity.Spreadsheet.ManipulationOptions.Formulas)
                {
                    if (columnFormulas.DataLength > 0 || rowFormulas.DataLength > 0)
                    {
                        if (columnFormulas.DataLength > 0)
                        {
                            // Whole columns copied as full columns, for example columns 1–2 to
                            // 5–6, also carry their column formulas to the destination columns,
                            // and the copy is announced with -1 in the row slots.
                            if (copyingRows && !copyingCols)
                            {
                                SparseArray<RowColumnFormulaWrapGCExpression>.Copy(
                                                                columnFormulas, fromColumn, columnFormulas, toColumn,
                                                                columnCount);
                                _worksheet.FireFormulasCopied(-1, fromColumn, -1, toColumn, -1, columnCount);
                            }
                        }
                        if (rowFormulas.DataLength > 0)
                        {
                            if (copyingCols && !copyingRows)
                            {
                                SparseArray<RowColumnFormulaWrapGCExpression>.Copy(
                                                                   rowFormulas, fromRow, rowFormulas, toRow,
                                                                   rowCount);
                                _worksheet.FireFormulasCopied(fromRow, -1, toRow, -1, rowCount, -1);
                            }
                        }
                        // Writes the recorded values at the destination. values2 is filled only
                        // for plain range copies, so whole-line copies write nothing from it.
                        ApplyValueForRange(fromRow, fromColumn, toRow, toColumn, values2);
                    }
                }
                processedWorksheet = true;
                return;
            }

            {
                // A failed copy throws with the result's Details text, or the copy-action resource
                // message when Details is null.
                string message = result.Details ?? SpreadResources.ResourceStrings2.GetString("Exception.NotSuccess.CopyAction");
                ActionExceptions.ThrowException(message, result.GetExceptionType());
            }
        }
    }
}
