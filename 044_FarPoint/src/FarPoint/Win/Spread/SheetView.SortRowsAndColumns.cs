/*
 * Reorders a sheet's rows or columns in two ways: by rewriting the view-to-model index maps, or,
 * in ApplySortedRange, by swapping cell contents between model positions according to a
 * permutation array. The public SortRows overloads fill in defaults and pass through SortRowsCore
 * and SortRowRange into SortRowsWithMapping, while SortColumns does the same work for columns.
 * Both get their permutation from a GrapeCity.Spreadsheet.Sort built by the workbook factory.
 * rowLayout and columnLayout map view positions to model indexes, rowAxisState and columnAxisState
 * hold the reverse map, and isStateChanged records that a custom order is in place. Owners of the
 * attached views get RaiseSorting first, which can cancel, and RaiseSorted after a successful
 * change; lazily created footer, cell, column and row collections close the file.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation,
        System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        #region Move

        /// <summary>
        /// Physically moves cell contents so that the range ends up in the order given by
        /// targetArray, whose entry at offset k is the model index wanted at position start+k.
        /// Unlike SortRowsWithMapping, it leaves the index maps alone and swaps contents pairwise:
        /// values, formulas, tags, styles, notes, sticky-note styles, error text and validations.
        /// Each step swaps the current position with the position ResolveSortTarget reports, so
        /// earlier swaps are accounted for. Change handlers are detached for the whole run, and a
        /// single FireCellChangedDetail covers the range at the end.
        /// </summary>
        internal void ApplySortedRange(int[] targetArray, int row, int rowCount, int column, int columnCount,
            bool isRow, bool reverse, bool raiseEvents, SortInfo[] sortInfo)
        {
            // With no permutation there is nothing to do; no handlers are touched and no events
            // are raised.
            if (targetArray == null)
            {
                return;
            }
            // The swap loops below read this array, not targetArray, when resolving each position.
            int[] array = GrapeCity.Spreadsheet.Win.ArrayHelperUtils.Clone<int>(targetArray, 0, targetArray.Length);
            // Captured before any -1 arguments are resolved, so the fallbacks below use the
            // model's full extent.
            int modelRowCount = dataModel.RowCount;
            int modelColumnCount = dataModel.ColumnCount;
            bool allRows = false;
            bool allColumns = false;
            // A row of -1 means the whole row axis: the range starts at 0, and allRows later
            // allows whole-column style entries (row index -1) to be swapped in the column branch.
            if (row == -1)
            {
                row = 0;
                allRows = true;
            }
            // A row count of -1 is narrowed to the rows that hold content when the model reports
            // it through INonEmptyCells; otherwise every model row is included.
            if (rowCount == -1)
            {
                var model = dataModel as INonEmptyCells;
                if (model != null)
                {
                    rowCount = model.NonEmptyRowCount;
                }
                else
                {
                    rowCount = modelRowCount;
                }
            }
            // A column of -1 means every column: the range starts at 0, and allColumns later
            // allows whole-row style entries (column index -1) to be swapped in the row branch.
            if (column == -1)
            {
                column = 0;
                allColumns = true;
            }
            // Same narrowing as for rows: non-empty column count when available, else the model's
            // column count.
            if (columnCount == -1)
            {
                var model = dataModel as INonEmptyCells;
                if (model != null)
                {
                    columnCount = model.NonEmptyColumnCount;
                }
                else
                {
                    columnCount = modelColumnCount;
                }
            }

            // Detached so the many SetValue, SetTag and SetNote calls below do not reach
            // OnDataModelChanged one cell at a time; the handler is attached again after the
            // swaps, or in the data-source failure path.
            dataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
            int index1;
            int index2;
            object obj2;
            object obj3 = null;
            object obj4 = null;
            FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo obj5;

            // Error-text notifications are detached for the same reason and restored at the same
            // two points.
            IErrorTextSupport eSupport = dataModel as IErrorTextSupport;
            if (eSupport != null)
            {
                eSupport.CellErrorTextChanged -= new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                eSupport.RowErrorTextChanged -= new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
            }
            // Style changes made by the swaps would otherwise reach OnStyleModelChanged per cell.
            styleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);

            DefaultSheetDataModel defaultDataModel = dataModel as DefaultSheetDataModel;
            // AutoCalculation is toggled only on a DefaultSheetDataModel that is not a
            // WorksheetDataModel; the current value is kept so the finally block can put it back.
            bool canAutoCalc = defaultDataModel != null && !(defaultDataModel is WorksheetDataModel);
            bool autoCalcValue = canAutoCalc ? defaultDataModel.AutoCalculation : false;
            WorksheetDataModel worksheetDataModel = dataModel as WorksheetDataModel;
            IExpressionSupport expDataModel = dataModel as IExpressionSupport;
            // When the style model is a WorksheetStyleModel, per-cell direct styles are not
            // swapped, and in the column branch neither are whole-column styles.
            WorksheetStyleModel worksheetStyleView = styleModel as WorksheetStyleModel;

            bool isWorksheetDataModel = (worksheetDataModel != null);
            bool isWorksheetStyleView = (worksheetStyleView != null);
            bool isExpDataModel = expDataModel != null;
            // The validation matrix takes part only if it has at least one used row or column;
            // otherwise validations stays null and the per-cell validation swaps are skipped.
            var validations = ValidationsInternal != null && ValidationsInternal.Matrix != null && (ValidationsInternal.Matrix.UsedColumns > 0 || ValidationsInternal.Matrix.UsedRows > 0) ? ValidationsInternal.Matrix : null;

            try
            {
                if (canAutoCalc)
                {
                    // Off while swapping, so formulas are not recalculated after each intermediate
                    // swap; restored in finally even if a swap throws.
                    defaultDataModel.AutoCalculation = false;
                }
                if (isRow)
                {
                    // mod is the step for viewRow. With reverse and row 2, rowCount 3, viewRow
                    // runs 4, 3, 2; without it, 2, 3, 4. The loop counter only controls the number
                    // of steps.
                    int mod = reverse ? -1 : 1;
                    int viewRow = reverse ? row + rowCount - 1 : row;
                    for (int index0 = 0; index0 < rowCount; index0++)
                    {
                        // Finds the view row that currently holds the model row the permutation
                        // wants at viewRow, following any earlier swaps that moved it.
                        int num4 = ResolveSortTarget(array, row, viewRow, rowCount, true);
                        // Equal positions mean that row is already in place, so nothing is swapped
                        // for this step.
                        if (viewRow != num4)
                        {
                            // Swaps are done with model rows because the data, style, tag, note
                            // and error stores are addressed by model index.
                            index1 = GetModelRowFromViewRow(viewRow);
                            index2 = GetModelRowFromViewRow(num4);
                            // The row-level style (column -1) moves with the row only when every
                            // column is part of the range.
                            if (allColumns)
                            {
                                obj2 = styleModel.GetDirectInfo(index1, -1, null);
                                styleModel.SetDirectInfo(index1, -1, styleModel.GetDirectInfo(index2, -1, null));
                                styleModel.SetDirectInfo(index2, -1, (StyleInfo)obj2);
                            }
                            for (int index = column; index < column + columnCount; index = index + 1)
                            {
                                int modelCol = GetModelColumnFromViewColumn(index);
                                bool getExpr = false;
                                bool setExpr = false;
                                // For a WorksheetDataModel both flags are set, so neither SetValue
                                // below runs and values and formulas are not swapped by this loop;
                                // tags, styles, notes, error text and validations still are.
                                if (isWorksheetDataModel)
                                {
                                    getExpr = setExpr = true;
                                }
                                else
                                {
                                    obj3 = dataModel.GetValue(index1, modelCol);
                                    obj4 = dataModel.GetValue(index2, modelCol);
                                    // Formulas travel with their cells. If the first row has a
                                    // formula and the second holds the constant 5, the second row
                                    // receives the formula and getExpr skips its SetValue, while
                                    // setExpr stays false so the first row receives 5 through
                                    // SetValue.
                                    if (!isWorksheetDataModel && isExpDataModel)
                                    {
                                        obj2 = expDataModel.GetExpression(index1, modelCol);
                                        FarPoint.CalcEngine.Expression tmp1 = expDataModel.GetExpression(index2, modelCol);
                                        if (obj2 != null)
                                        {
                                            getExpr = true;
                                            expDataModel.SetExpression(index2, modelCol, (FarPoint.CalcEngine.Expression)obj2);
                                        }
                                        if (tmp1 != null)
                                        {
                                            setExpr = true;
                                            expDataModel.SetExpression(index1, modelCol, tmp1);
                                        }
                                    }
                                }
                                // Runs when the second cell had no formula, writing its plain
                                // value into the first cell.
                                if (!setExpr)
                                {
                                    dataModel.SetValue(index1, modelCol, obj4);
                                }
                                // Runs when the first cell had no formula, writing its plain value
                                // into the second cell.
                                if (!getExpr)
                                {
                                    dataModel.SetValue(index2, modelCol, obj3);
                                }
                                // Tags are swapped for every data model type, including worksheet
                                // models.
                                obj2 = dataModel.GetTag(index1, modelCol);
                                dataModel.SetTag(index1, modelCol, dataModel.GetTag(index2, modelCol));
                                dataModel.SetTag(index2, modelCol, obj2);
                                // Per-cell direct style is swapped unless the style model is a
                                // WorksheetStyleModel.
                                if (!isWorksheetStyleView)
                                {
                                    obj2 = styleModel.GetDirectInfo(index1, modelCol, null);
                                    styleModel.SetDirectInfo(index1, modelCol, styleModel.GetDirectInfo(index2, modelCol, null));
                                    styleModel.SetDirectInfo(index2, modelCol, (StyleInfo)obj2);
                                }
                                // Notes are moved by model index while sticky-note style info is
                                // read and written with view coordinates (viewRow, num4, index),
                                // so both old values are captured before either cell is
                                // overwritten.
                                obj2 = dataModel.GetNote(index1, modelCol);
                                obj5 = GetStickyNoteStyleInfo(viewRow, index);
                                dataModel.SetNote(index1, modelCol, dataModel.GetNote(index2, modelCol));
                                SetStickyNoteStyleInfo(viewRow, index, GetStickyNoteStyleInfo(num4, index));
                                dataModel.SetNote(index2, modelCol, (string)obj2);
                                SetStickyNoteStyleInfo(num4, index, obj5);

                                // Cell error text is swapped only when the model supports it.
                                if (eSupport != null)
                                {
                                    string t = eSupport.GetCellErrorText(index1, modelCol);
                                    eSupport.SetCellErrorText(index1, modelCol, eSupport.GetCellErrorText(index2, modelCol));
                                    eSupport.SetCellErrorText(index2, modelCol, t);
                                }
                                // The validation matrix is indexed by model row and column, like
                                // the data.
                                if (validations != null)
                                {
                                    obj2 = validations[index1, modelCol];
                                    validations[index1, modelCol] = validations[index2, modelCol];
                                    validations[index2, modelCol] = obj2;
                                }
                            }
                            // When the sheet is bound and the model exposes IDataSourceSupport,
                            // the DataRowViews behind both swapped rows have EndEdit called, which
                            // commits pending edits on those records.
                            if (DataSource != null && DataModel is IDataSourceSupport)
                            {
                                IDataSourceSupport src = null;
                                src = (IDataSourceSupport)DataModel;
                                System.Data.DataView dv2 = src.GetDataView(false);
                                if (dv2 != null)
                                {
                                    // Model rows are turned into data-view row indexes; an index
                                    // below 0 or at or past dv2.Count is not used.
                                    int dataRowIndex1 = src.GetDataRowFromModelRow(index1);
                                    int dataRowIndex2 = src.GetDataRowFromModelRow(index2);
                                    System.Data.DataRowView drvNow = null;
                                    // Each data row index is range-checked before indexing the
                                    // view.
                                    if ((dataRowIndex1 >= 0) && (dataRowIndex1 < dv2.Count))
                                    {
                                        // The flag stays true only if the failure happened while
                                        // reading or ending the first row, so the catch then still
                                        // tries to end the edit on the second row.
                                        bool cancleEndEditOps = true;
                                        try
                                        {
                                            drvNow = dv2[dataRowIndex1];
                                            drvNow.EndEdit();
                                            cancleEndEditOps = false;
                                            if ((dataRowIndex2 >= 0) && (dataRowIndex2 < dv2.Count))
                                            {
                                                drvNow = dv2[dataRowIndex2];
                                                drvNow.EndEdit();
                                            }
                                        }
                                        catch
                                        {
                                            if (cancleEndEditOps)
                                            {
                                                // Any failure in this retry is ignored.
                                                try
                                                {
                                                    drvNow = dv2[dataRowIndex2];
                                                    drvNow.EndEdit();
                                                }
                                                catch { }
                                            }

                                            // After an EndEdit failure the formula text boxes are
                                            // refreshed, all handlers are attached again and the
                                            // method returns at once; later rows are not
                                            // processed, FireCellChangedDetail and RaiseSorted do
                                            // not run, and the finally block still restores
                                            // AutoCalculation.
                                            foreach (SpreadView view1 in spreadViews)
                                            {
                                                view1.RefreshFormulaTextBox(false);
                                            }

                                            // A BaseSheetDataModel takes the handler through
                                            // WorksheetAttached; other models get it through
                                            // Changed.
                                            if (dataModel is FarPoint.Win.Spread.Model.BaseSheetDataModel)
                                            {
                                                ((FarPoint.Win.Spread.Model.BaseSheetDataModel)dataModel).WorksheetAttached(new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged));
                                            }
                                            else
                                            {
                                                dataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                                            }
                                            styleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
                                            if (eSupport != null)
                                            {
                                                eSupport.CellErrorTextChanged += new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                                                eSupport.RowErrorTextChanged += new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
                                            }

                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        // Moves to the next view row in the chosen direction.
                        viewRow += mod;
                    }
                }
                else
                {
                    // Columns are walked left to right; reverse has no effect in this branch.
                    for (int index = column; index < column + columnCount; index++)
                    {
                        // Same resolution as for rows, but through view/model column mapping.
                        int targetIndex = ResolveSortTarget(array, column, index, columnCount, false);
                        if (index != targetIndex)
                        {
                            //swap columns
                            int col1 = GetModelColumnFromViewColumn(index);
                            int col2 = GetModelColumnFromViewColumn(targetIndex);
                            // The whole-column style (row -1) moves only when every row is in the
                            // range and the style model is not a WorksheetStyleModel.
                            if (allRows && !isWorksheetStyleView)
                            {
                                //swap styles
                                obj2 = styleModel.GetDirectInfo(-1, col1, null);
                                styleModel.SetDirectInfo(-1, col1, styleModel.GetDirectInfo(-1, col2, null));
                                styleModel.SetDirectInfo(-1, col2, (StyleInfo)obj2);
                            }

                            // Each view row in the range is converted to its model row; col1 and
                            // col2 are the model columns being exchanged.
                            for (int r = row; r < row + rowCount; r++)
                            {
                                index1 = GetModelRowFromViewRow(r);
                                //swap data
                                obj3 = dataModel.GetValue(index1, col1);
                                obj4 = dataModel.GetValue(index1, col2);
                                bool getExpr = false;
                                bool setExpr = false;
                                // As in the row branch, a WorksheetDataModel suppresses both
                                // SetValue calls, so values and formulas stay in place.
                                if (isWorksheetDataModel)
                                {
                                    getExpr = setExpr = true;
                                }
                                else
                                {
                                    // Formulas follow the same rule as in the row branch: a
                                    // non-null expression is written to the other column and
                                    // blocks the plain value write there.
                                    if (isExpDataModel)
                                    {
                                        obj2 = expDataModel.GetExpression(index1, col1);
                                        FarPoint.CalcEngine.Expression tmp1 = expDataModel.GetExpression(index1, col2);
                                        if (obj2 != null)
                                        {
                                            getExpr = true;
                                            expDataModel.SetExpression(index1, col2, (FarPoint.CalcEngine.Expression)obj2);
                                        }
                                        if (tmp1 != null)
                                        {
                                            setExpr = true;
                                            expDataModel.SetExpression(index1, col1, tmp1);
                                        }
                                    }
                                }
                                if (!setExpr)
                                {
                                    dataModel.SetValue(index1, col1, obj4);
                                }
                                if (!getExpr)
                                {
                                    dataModel.SetValue(index1, col2, obj3);
                                }

                                //swap tags
                                obj2 = dataModel.GetTag(index1, col1);
                                dataModel.SetTag(index1, col1, dataModel.GetTag(index1, col2));
                                dataModel.SetTag(index1, col2, obj2);

                                // Per-cell direct style is skipped for a WorksheetStyleModel.
                                if (!isWorksheetStyleView)
                                {
                                    //swap styles
                                    obj2 = styleModel.GetDirectInfo(index1, col1, null);
                                    styleModel.SetDirectInfo(index1, col1, styleModel.GetDirectInfo(index1, col2, null));
                                    styleModel.SetDirectInfo(index1, col2, (StyleInfo)obj2);
                                }

                                //swap notes
                                obj2 = dataModel.GetNote(index1, col1);
                                // Sticky-note style info uses view row r and view columns index
                                // and targetIndex, while notes use model coordinates.
                                obj5 = GetStickyNoteStyleInfo(r, index);
                                dataModel.SetNote(index1, col1, dataModel.GetNote(index1, col2));
                                SetStickyNoteStyleInfo(r, index, GetStickyNoteStyleInfo(r, targetIndex));

                                dataModel.SetNote(index1, col2, (string)obj2);
                                SetStickyNoteStyleInfo(r, targetIndex, obj5);
                                // Error text and validation entries are swapped the same way as in
                                // the row branch.
                                if (eSupport != null)
                                {
                                    string t = eSupport.GetCellErrorText(index1, col1);
                                    eSupport.SetCellErrorText(index1, col1, eSupport.GetCellErrorText(index1, col2));
                                    eSupport.SetCellErrorText(index1, col2, t);
                                }
                                if (validations != null)
                                {
                                    obj2 = validations[index1, col1];
                                    validations[index1, col1] = validations[index1, col2];
                                    validations[index1, col2] = obj2;
                                }
                            }
                        }
                    }
                }

            }
            finally
            {
                //reset the auto calculation to the original state
                if (canAutoCalc)
                {
                    // Runs on both normal completion and exceptions, so a failed swap still leaves
                    // AutoCalculation as it was.
                    defaultDataModel.AutoCalculation = autoCalcValue;
                }
            }

            // Handlers are attached again only when the swap loops finish without throwing; an
            // exception leaves this point unreached.
            if (dataModel is FarPoint.Win.Spread.Model.BaseSheetDataModel)
            {
                ((FarPoint.Win.Spread.Model.BaseSheetDataModel)dataModel).WorksheetAttached(new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged));
            }
            else
            {
                dataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
            }
            if (eSupport != null)
            {
                eSupport.CellErrorTextChanged += new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                eSupport.RowErrorTextChanged += new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
            }
            styleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);

            // One change notification for the whole range; row, column and the counts hold the
            // resolved values here, so -1 arguments arrive as 0 and the computed counts.
            FireCellChangedDetail(row, column, rowCount, columnCount);
            // Sorted is raised once per distinct owner of the attached views, and only when the
            // caller asked for events and supplied sort info.
            if (raiseEvents && sortInfo != null)
            {
                ArrayList viewList = new ArrayList();

                if (raiseEvents && sortInfo != null)
                {
                    foreach (SpreadView view1 in spreadViews)
                    {
                        if (view1.Owner != null && !viewList.Contains(view1.Owner))
                        {
                            viewList.Add(view1.Owner);
                        }
                    }

                }

                // Each collected owner is told that a range sort happened, with
                // SortingMode.RangeSorting and the row/column flag.
                foreach (RalraNo owner in viewList)
                {
                    owner.RaiseSorted(this, row, column, rowCount, columnCount, sortInfo, SortingMode.RangeSorting, isRow);
                }
            }
        }

        /// <summary>
        /// Walks every view cell of the range, converts it to model coordinates and returns true at
        /// the first cell where SpanModel.Find returns a span. A count of zero or less means no
        /// cell is checked and the result is false.
        /// </summary>
        private bool HasSpanInRange(int row, int col, int rowCount, int colCount)
        {
            for (int index = row; index < row + rowCount; index++)
            {
                int modelRow = GetModelRowFromViewRow(index);
                for (int c = col; c < col + colCount; c++)
                {
                    int modelCol = GetModelColumnFromViewColumn(c);
                    if (SpanModel.Find(modelRow, modelCol) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the view position whose current content belongs at endIndex. It reads the
        /// permutation entry at endIndex's offset and, if that model index now sits before
        /// endIndex, follows the entries of the earlier positions it was swapped through until it
        /// reaches one at or after endIndex. With start 0, array {2,0,1} and view equal to model:
        /// step 0 gives 2; step 1 reads 0, sees view 0 &lt; 1, follows array[0]=2 and gives 2; step
        /// 2 follows 1, 0, 2 and gives 2, so no swap. Result: 2, 0, 1.
        /// </summary>
        private int ResolveSortTarget(int[] intArray, int index, int endIndex, int count, bool isRow)
        {
            int num1 = endIndex - index;
            // Offsets past the end of the permutation map to endIndex itself, so that position is
            // left unchanged.
            int index2 = num1 >= intArray.Length ? endIndex : intArray[num1];
            if (isRow)
            {
                int rowIndex;
                // Positions before endIndex are already final, so any model index found there has
                // been swapped away and the chain is followed to where it went.
                for (rowIndex = GetViewRowFromModelRow(index2); rowIndex < endIndex; rowIndex = GetViewRowFromModelRow(intArray[rowIndex - index]))
                {
                }
                return rowIndex;
            }
            else
            {
                int colIndex;
                // Same chain walk for columns, through the column maps.
                for (colIndex = GetViewColumnFromModelColumn(index2); colIndex < endIndex; colIndex = GetViewColumnFromModelColumn(intArray[colIndex - index]))
                {
                }
                return colIndex;
            }
        }
        #endregion
        #region Sort Methods

        /// <summary>
        /// Sorts the rows in a spreadsheet view based on the values in the specified column.
        /// </summary>
        /// <param name="keyColumn">The index to the model column containing the keys used for sorting.</param>
        /// <param name="ascending">true sorts in ascending order; otherwise, false.</param>
        /// <param name="showIndicator">If true, a sort indicator icon will beplaced in the specified  keyColumn.</param>
        /// <returns>Returns <c>true</c> if sorting was completed; otherwise, returns <c>false</c>.</returns>
        public bool SortRows(int keyColumn, bool ascending, bool showIndicator)
        {
            return SortRows(keyColumn, ascending, showIndicator, null);
        }

        /// <summary>
        /// Sorts the rows in a spreadsheet view based on the values in the specified column, using the specified comparer.
        /// </summary>
        /// <param name="keyColumn">The index to the model column containing the keys used for sorting.</param>
        /// <param name="ascending">If true sorts rows into ascending order; otherwise, it sorts rows into descending order.</param>
        /// <param name="showIndicator">If <c>true</c>, a sort indicator icon will be placed in the specified keyColumn.</param>
        /// <param name="comparer">The comparer to use when comparing rows.</param>
        /// <returns>Returns <c>true</c> if sorting was completed;
        /// otherwise, returns <c>false</c>.</returns>
        public bool SortRows(int keyColumn, bool ascending, bool showIndicator, System.Collections.IComparer comparer)
        {
            // Both frozen and trailing frozen rows take part in the sort.
            return SortRows(keyColumn, ascending, showIndicator, comparer, true, true);
        }

        /// <summary>
        /// Sorts the rows in a spreadsheet view based on the values in the specified column, using the specified comparer.
        /// </summary>
        /// <param name="keyColumn">The index to the model column containing the keys used for sorting.</param>
        /// <param name="ascending">If true sorts rows into ascending order; otherwise, it sorts rows into descending order.</param>
        /// <param name="showIndicator">If <c>true</c>, a sort indicator icon will be placed in the specified keyColumn.</param>
        /// <param name="comparer">The comparer to use when comparing rows.</param>
        /// <param name="sortFrozenRows">If true, frozen rows will include in sorting. Otherwise, all frozen rows will be excluded in sorting.</param>
        /// <param name="sortTrailingFrozenRows">If true, trailing fozen rows will include in sorting.</param>
        /// <returns>Returns <c>true</c> if sorting was completed; otherwise, returns <c>false</c>.</returns>
        public bool SortRows(int keyColumn, bool ascending, bool showIndicator, System.Collections.IComparer comparer, bool sortFrozenRows, bool sortTrailingFrozenRows)
        {
            // useVisibleOrder is true, so owners get Sorting before and Sorted after the reorder.
            return SortRowsCore(keyColumn, ascending, showIndicator, comparer, sortFrozenRows, sortTrailingFrozenRows, true, false);
        }

        /// <summary>
        /// Sorts rows starting at 0 with a single key. The row count covers the non-empty rows,
        /// widened when a row map exists so that rows an earlier sort moved further down are still
        /// included. When showIndicator is set, the key column shows Ascending or Descending after
        /// a successful sort, and None after a refused or cancelled one.
        /// </summary>
        internal bool SortRowsCore(int keyColumn, bool ascending, bool showIndicator, System.Collections.IComparer comparer, bool sortFrozenRows, bool sortTrailingFrozenRows, bool useVisibleOrder, bool autoFilterInfo = true)
        {
            SortInfo[] indexOptions = new SortInfo[1];
            indexOptions[0] = new SortInfo(keyColumn, ascending, comparer);

            bool ret = false;
            int startIndex = 0;
            int endIndex = GetNonEmptyRowCountFromModel();
            if (rowAxisState != null)
            {
                int mappedCount = rowAxisState.Count;
                if (mappedCount > 0)
                {
                    // Starting at endIndex - 1 means the count can only grow.
                    int max1 = endIndex - 1;
                    for (int i = 0; i < endIndex; i++)
                    {
                        // Only model rows that have entries in rowAxisState are checked.
                        if (i >= mappedCount)
                        {
                            break;
                        }
                        // Example: 5 non-empty rows, and model row 3 mapped to view 9, give
                        // endIndex 10, so the sort range reaches view row 9.
                        max1 = Math.Max(max1, MapModelRowToView(i, false));
                    }
                    endIndex = max1 + 1;
                }
            }
            // endIndex serves as the row count because the range starts at 0.
            ret = SortRowRange(startIndex, endIndex, indexOptions, sortFrozenRows, sortTrailingFrozenRows, useVisibleOrder, autoFilterInfo);

            if (ret && showIndicator == true)
            {
                bool isAscending = indexOptions[0].Ascending;
                if (isAscending)
                {
                    SetColumnSortIndicator(indexOptions[0].Index, FarPoint.Win.Spread.Model.SortIndicator.Ascending);
                }
                else
                {
                    SetColumnSortIndicator(indexOptions[0].Index, FarPoint.Win.Spread.Model.SortIndicator.Descending);
                }

            }
            else if (showIndicator == true)
            {
                SetColumnSortIndicator(indexOptions[0].Index, FarPoint.Win.Spread.Model.SortIndicator.None);
            }

            return ret;
        }

        /// <summary>
        /// Covers every row of the sheet through the public range overload, with all flags on.
        /// </summary>
        internal bool SortAllRows(SortInfo[] sortInfo)
        {
            int row = 0;
            int rowCount = RowCount;
            return SortRows(row, rowCount, sortInfo);
        }

        /// <summary>
        /// Sorts a range of rows in a spreadsheet view based on the specified sorting information.
        /// </summary>
        /// <param name="row">Start row of the range to sort.</param>
        /// <param name="rowCount">The number of rows in the range to sort.</param>
        /// <param name="sortInfo">Contains information about each column used for sorting.</param>
        /// <returns>Returns <c>true</c> if sorting was completed; otherwise, returns <c>false</c>.</returns>
        public bool SortRows(int row, int rowCount, SortInfo[] sortInfo)
        {
            // Frozen and trailing frozen rows are included, and owners receive Sorting and Sorted
            // events.
            return SortRowRange(row, rowCount, sortInfo, true, true, true, true);
        }

        /// <summary>
        /// Sorts a row range without clearing or applying an existing order; the outgoing order is
        /// discarded.
        /// </summary>
        internal bool SortRowRange(int row, int rowCount, SortInfo[] sortInfo, bool sortFrozenRows, bool sortTrailingFrozenRows, bool useVisibleOrder, bool autoFilterInfo = true)
        {
            int[] array = null;
            return SortRowsWithMapping(row, rowCount, sortInfo, false, false, null, out array, sortFrozenRows, sortTrailingFrozenRows, useVisibleOrder, null, null, autoFilterInfo);
        }

        /// <summary>
        /// Without fireEvent the row maps are always cleared. With fireEvent they are cleared only
        /// when isStateChanged is set, and "rowIndexes" is raised only in that case.
        /// </summary>
        internal void ResetRowSortOrder(bool fireEvent = false)
        {
            if (!fireEvent || isStateChanged)
            {
                bool changed = isStateChanged;

                rowLayout.Clear();
                rowAxisState.Clear();
                isStateChanged = false;

                if (fireEvent && changed)
                    FirePropertyChanged("rowIndexes");
            }
        }

        /// <summary>
        /// Central row-ordering routine with two modes. Sorting (applyOrder false) validates the
        /// range, lets owners cancel, runs a GrapeCity.Spreadsheet.Sort and writes the returned
        /// permutation into rowLayout and rowAxisState. Applying (applyOrder true) writes the
        /// caller's order or, when order is null, removes the map for the range. With clearOrder,
        /// outgoingOrder receives the previous layout before anything changes; it stays null when
        /// applyOrder is set or the call is refused. A true result means the map was written.
        /// </summary>
        internal bool SortRowsWithMapping(int row, int rowCount, SortInfo[] sortInfo, bool clearOrder, bool applyOrder, int[] order, out int[] outgoingOrder, bool sortFrozenRows, bool sortTrailingFrozenRows, bool useVisibleOrder, GrapeCity.Spreadsheet.Sort internalSortInfo = null, GrapeCity.Spreadsheet.AutoFilter autoFilter = null, bool autoFilterInfo = true)
        {
            outgoingOrder = null;

            // Refused while table ranges are updating, when row outlines overlap rows 0 to
            // RowCount - 1, or when the worksheet has an AutoFilter whose range row is not -1.
            if (this.tableRanges3.UpdateCount > 0 || this.worksheet.RowColumnOutlines.IntersectsWithOutlines(0, RowCount - 1, true) || (worksheet.AutoFilter != null && worksheet.AutoFilter.Range.Row != -1))
            {
                return false;
            }

            int modelRowCount = dataModel.RowCount;
            int[] arrayOfRows = null;
            int frozenRows = FrozenRowCount;
            // Snapshot of the existing order for the range; -1 means every model row. A position
            // with no map entry records its own index, so with an empty entry at 4 and 7 stored at
            // 5, outgoingOrder gets 4 and 7 there.
            if (clearOrder && rowLayout.Count > 0)
            {
                int startIndex1 = row == -1 ? 0 : row;
                int endIndex = row == -1 ? modelRowCount : (row + rowCount);
                outgoingOrder = new int[endIndex - startIndex1];
                for (int scanIdx = startIndex1; scanIdx < endIndex; scanIdx++)
                {
                    object obj = rowLayout[scanIdx];
                    outgoingOrder[scanIdx - startIndex1] = (obj == null) ? scanIdx : (int)obj;
                }
            }

            // All-default arguments reset the row order and succeed at once, with no edit check
            // and no events.
            if (row == -1 && rowCount == -1 && sortInfo == null)
            {
                ResetRowSortOrder(false);
                return true;
            }
            // Range checks apply only when sorting; an applied order is written as given.
            if (!applyOrder)
            {
                if (row < 0 || row >= modelRowCount || rowCount <= 0 || row + rowCount > modelRowCount || sortInfo == null || sortInfo.Length == 0)
                {
                    outgoingOrder = null;
                    return false;
                }
            }

            // A view that refuses to stop editing aborts the call.
            foreach (SpreadView sv in this.spreadViews)
            {
                if (sv.EditMode)
                {
                    if (!sv.StopCellEditing())
                    {
                        outgoingOrder = null;
                        return false;
                    }
                }
            }

            // A row of -1 at this point (only possible when applying) means the whole model.
            bool needClearOrder = (row == -1);
            row = ((needClearOrder) ? (0) : (row));
            rowCount = ((needClearOrder) ? (modelRowCount) : (rowCount));

            ArrayList viewList = new ArrayList();
            // RaiseSorting is sent once per distinct owner; a true answer cancels before any state
            // changes. Only a sort with useVisibleOrder and sort info raises it.
            if (!applyOrder && useVisibleOrder && sortInfo != null)
            {
                foreach (SpreadView sv in this.spreadViews)
                {
                    if (sv.Owner != null && !viewList.Contains(sv.Owner))
                    {
                        if (sv.Owner.RaiseSorting(this, row, -1, rowCount, -1, sortInfo, SortingMode.ViewIndex, true))
                        {
                            return false;
                        }
                        viewList.Add(sv.Owner);
                    }
                }
            }

            // Paired with EndUpdateShape(true) after the new order is written.
            DrawingContainer.BeginUpdateShape();

            bool ret = false;
            if (!applyOrder)
            {
                GrapeCity.Spreadsheet.Sort sort;
                // A supplied Sort is used as is, unless an AutoFilter is also given, in which case
                // its fields are copied into the filter's own Sort and that one is run. Otherwise
                // a new Sort covers rows row to row + rowCount - 1 across all columns and is
                // filled from sortInfo.
                if (internalSortInfo != null)
                {
                    if (autoFilter != null)
                    {
                        SortExtensions.CopySortFields(autoFilter.Sort, internalSortInfo, true);
                        sort = autoFilter.Sort;
                    }
                    else
                    {
                        sort = internalSortInfo;
                    }
                }
                else
                {
                    sort = ((GrapeCity.Spreadsheet.Win.Factory)this.worksheet.WorkbookSetInternal.Factory).GetSort(this.worksheet);
                    sort.Range = new GrapeCity.Spreadsheet.Reference(row, 0, row + rowCount - 1, worksheet.ColumnCount - 1);
                    SortExtensions.ApplySortInfos(sort, sortInfo);
                }
                // No header row, so the first row of the range is sorted along with the rest.
                sort.Header = GrapeCity.Spreadsheet.YesNoGuess.No;

                // With no sort fields, arrayOfRows stays null, the map is left untouched and the
                // result is false.
                if (sort.Count != 0)
                    arrayOfRows = (int[])sort.Apply(false, sortFrozenRows, sortTrailingFrozenRows);
                // The range is read back from the Sort because a supplied Sort may cover different
                // rows than row and rowCount; a row of -1 means the whole sheet.
                var refRange = sort.Range;
                int refRow = refRange.Row;
                int refRowCount = refRange.Row2 - refRow + 1;
                if (refRow == -1)
                {
                    refRow = 0;
                    refRowCount = worksheet.RowCount;
                }
                // A short result is padded to the full range: excluded frozen rows first in their
                // own order, then the sorted entries, then the remaining positions in order. With
                // refRow 0, 10 rows, 2 frozen rows excluded and {4,2,6,3,5} returned, the layout
                // becomes 0,1,4,2,6,3,5,7,8,9.
                if (arrayOfRows != null && arrayOfRows.Length < refRowCount)
                {
                    //need rebuild because autofilter will remove record after sort
                    int[] _tmpArr = new int[refRowCount];

                    int dataIndex = 0;

                    if (!sortFrozenRows && frozenRows > refRow)
                    {
                        dataIndex = 0;
                        for (; dataIndex < frozenRows - refRow; dataIndex++)
                        {
                            _tmpArr[dataIndex] = dataIndex + refRow;
                        }
                    }

                    System.Array.Copy(arrayOfRows, 0, _tmpArr, dataIndex, arrayOfRows.Length);
                    dataIndex += arrayOfRows.Length;

                    for (; dataIndex < refRowCount; dataIndex++)
                    {
                        _tmpArr[dataIndex] = dataIndex + refRow;
                    }
                    arrayOfRows = _tmpArr;
                }
            }

            if (applyOrder || arrayOfRows != null)
            {
                if (applyOrder)
                {
                    // Each view position gets its model row in rowLayout, and rowAxisState gets
                    // the reverse. With row 0 and order {2,0,1}: rowLayout 0→2, 1→0, 2→1 and
                    // rowAxisState 2→0, 0→1, 1→2.
                    if (order != null)
                    {
                        for (int index = row; index < row + rowCount; index++)
                        {
                            rowLayout[index] = order[index - row];
                            rowAxisState[order[index - row]] = index;
                        }
                        FirePropertyChanged("rowIndexes");
                        isStateChanged = true;
                    }
                    else
                    {
                        // A null order removes the range's entries, returning those rows to model
                        // order; with no map at all the state is marked unchanged.
                        if (rowLayout.Count > 0)
                        {
                            rowLayout.RemoveRange(row, rowCount);
                            rowAxisState.RemoveRange(row, rowCount);
                            FirePropertyChanged("rowIndexes");
                            isStateChanged = true;
                        }
                        else
                        {
                            isStateChanged = false;
                        }
                    }
                }
                else
                {
                    // The sort result is written the same way, forward and reverse, for rows row
                    // to row + rowCount - 1.
                    for (int index = row; index < row + rowCount; index++)
                    {
                        rowLayout[index] = arrayOfRows[index - row];
                        rowAxisState[arrayOfRows[index - row]] = index;
                    }
                    FirePropertyChanged("rowIndexes");
                    isStateChanged = true;
                }
                // SortColumns makes the same call with (false, true) after reordering columns.
                this.CachedLinearRangeAxisManager.Invalidate(true, false);
                // The row filter is re-evaluated unless it is an IManualRowFilterSupport set to
                // manual.
                if (!(this.rowFilter is IManualRowFilterSupport) || !((IManualRowFilterSupport)this.rowFilter).IsManual)
                {
                    InvalidateRowFilter(true, true);
                }
                ReloadSparklineFormulas();
                DrawingContainer.EndUpdateShape(true);
                ((GrapeCity.Spreadsheet.WorkbookSet)this.worksheet.WorkbookSetInternal).CalculationEngine.NotifyVisualChanged(this.worksheet, 0, 0, int.MaxValue, int.MaxValue);
                ret = true;
            }

            // viewList is filled only when Sorting was raised, so Sorted reaches the same owners
            // and is never raised when applying an order.
            if (ret && useVisibleOrder && sortInfo != null)
            {
                foreach (RalraNo owner in viewList)
                {
                    owner.RaiseSorted(this, row, -1, rowCount, -1, sortInfo, SortingMode.ViewIndex, true);
                }
            }

            // Applying never returns a snapshot, even when clearOrder produced one.
            if (applyOrder)
            {
                outgoingOrder = null;
            }
            return ret;
        }

        /// <summary>
        /// Sorts the columns in a spreadsheet view based on the values in the specified row.
        /// </summary>
        /// <param name="keyRow">Represents the model index of the column to use for sorting.</param>
        /// <param name="ascending">If true sorts columns into ascending order; otherwise, it sorts columns into descending order.</param>
        /// <returns>Returns <c>true</c> if sorting was completed; otherwise, returns <c>false</c>.</returns>
        public bool SortColumns(int keyRow, bool ascending)
        {
            // No comparer is passed, so the SortInfo carries null for it.
            return SortColumns(keyRow, ascending, null);
        }

        /// <summary>
        /// Sorts the columns in a spreadsheet view based on the values in the specified row, using the specified comparer.
        /// </summary>
        /// <param name="keyRow">Represents the model index of the column to use for sorting.</param>
        /// <param name="ascending">If true sorts columns into ascending order; otherwise, it sorts columns into descending order.</param>
        /// <param name="comparer">The comparer to use when comparing rows.</param>
        /// <returns>Returns <c>true</c> if sorting was completed; otherwise, returns <c>false</c>.</returns>
        public bool SortColumns(int keyRow, bool ascending, System.Collections.IComparer comparer)
        {
            // One key row drives the sort, over the columns from 0 to NonEmptyColumnCount.
            SortInfo[] indexOptions = new SortInfo[1];
            indexOptions[0] = new SortInfo(keyRow, ascending, comparer);
            return SortColumns(0, this.NonEmptyColumnCount, indexOptions);
        }

        /// <summary>
        /// Sorts the columns in a spreadsheet based on the specified sorting information.
        /// </summary>
        /// <param name="column">Start column (in model index) of the range to sort</param>
        /// <param name="columnCount">The number of columns in a range to sort.</param>
        /// <param name="sortInfo">Contains information about each column to be sorted.</param>
        /// <returns>Returns <c>true</c> if sorting was completed; otherwise, returns <c>false</c>.</returns>
        public bool SortColumns(int column, int columnCount, SortInfo[] sortInfo)
        {
            // Refused while table ranges are updating or when column outlines overlap the
            // requested columns.
            if (this.tableRanges3.UpdateCount > 0 || this.worksheet.RowColumnOutlines.IntersectsWithOutlines(column, column + columnCount - 1, false))
            {
                return false;
            }
            int modelColCount = dataModel.ColumnCount;
            int[] arrayOfColumns = null;
            // The reference style is kept here and restored in finally, including after early
            // returns and exceptions.
            var originStyle = ReferenceStyle;
            try
            {
                //for sort column, always use R1C1 style of ReferenceStyle.
                ReferenceStyle = ReferenceStyle.R1C1;

                // Sparkline reloads tolerate only the ArgumentException whose message matches the
                // resource string "Sparkline.InvalidFormula"; any other exception propagates.
                try
                {
                    ReloadSparklineFormulas();
                }
                catch (ArgumentException ex)
                {
                    if (ex.Message != SpreadResources.Strings.GetString("Sparkline.InvalidFormula"))
                        throw;
                }

                // All-default arguments clear the column maps and succeed without events.
                if (column == -1 && columnCount == -1 && sortInfo == null)
                {
                    columnLayout.Clear();
                    columnAxisState.Clear();
                    isStateChanged = false;
                    return true;
                }
                // The range must lie inside the model's columns and at least one sort key is
                // needed.
                if (column < 0 || column >= modelColCount || columnCount <= 0 || column + columnCount > modelColCount || sortInfo == null || sortInfo.Length == 0)
                {
                    return false;
                }
                // Unlike the row path, the result of StopCellEditing is not checked, and filter
                // bar editing is stopped too.
                foreach (SpreadView sv in this.spreadViews)
                {
                    if (sv.EditMode)
                    {
                        sv.StopCellEditing();
                    }
                    if (sv.FilterBarEditMode)
                    {
                        sv.StopFilterBarEditing();
                    }
                }

                ArrayList viewList = new ArrayList();

                if (sortInfo != null)
                {
                    foreach (SpreadView sv in this.spreadViews)
                    {
                        if (sv.Owner != null && !viewList.Contains(sv.Owner))
                        {
                            // A true answer from any owner cancels the sort before any state
                            // changes.
                            if (sv.Owner.RaiseSorting(this, -1, column, -1, columnCount, sortInfo, SortingMode.ViewIndex, false))
                            {
                                return false;
                            }
                            viewList.Add(sv.Owner);
                        }
                    }
                }

                DrawingContainer.BeginUpdateShape();

                // The Sort covers every row of the chosen columns, has no header and runs across
                // columns.
                GrapeCity.Spreadsheet.Sort sort = ((GrapeCity.Spreadsheet.Win.Factory)this.worksheet.WorkbookSetInternal.Factory).GetSort(this.worksheet);
                sort.Range = new GrapeCity.Spreadsheet.Reference(0, column, worksheet.RowCount - 1, column + columnCount - 1);
                sort.Header = GrapeCity.Spreadsheet.YesNoGuess.No;
                sort.Orientation = GrapeCity.Spreadsheet.SortOrientation.Columns;
                SortExtensions.ApplySortInfos(sort, sortInfo);

                // With no sort fields arrayOfColumns stays null and the method ends with false
                // after the finally block.
                if (sort.Count != 0)
                    arrayOfColumns = (int[])sort.Apply(false, true, null);

                if (arrayOfColumns != null)
                {
                    int max = arrayOfColumns.Length;
                    // Only as many positions as the sort returned are taken from it, capped at
                    // columnCount.
                    int num2 = column + System.Math.Min(columnCount, max);
                    for (int index = column; index < num2; index++)
                    {
                        // columnLayout maps view column to model column, columnAxisState maps
                        // back.
                        columnLayout[index] = arrayOfColumns[index - column];
                        columnAxisState[arrayOfColumns[index - column]] = index;
                    }
                    // When the sort returned fewer entries than columnCount, the remaining slots
                    // receive consecutive indexes counted from column plus the number of returned
                    // entries. For example, column 2, count 4 and 2 returned entries give slots 4
                    // and 5 the values 4 and 5.
                    if (max < columnCount)
                    {
                        int i2 = column + max;
                        num2 = column + columnCount;
                        for (int index = column + max; index < num2; index++)
                        {
                            columnLayout[index] = i2;
                            columnAxisState[i2] = index;
                            i2 = i2 + 1;
                        }
                    }
                    // Listeners are told through "columnIndexes", then column caches are
                    // invalidated and shape updates ended.
                    FirePropertyChanged("columnIndexes");
                    isStateChanged = true;
                    CachedLinearRangeAxisManager.Invalidate(false, true);
                    DrawingContainer.EndUpdateShape(false);
                    try
                    {
                        ReloadSparklineFormulas();
                    }
                    catch (ArgumentException ex)
                    {
                        if (ex.Message != SpreadResources.Strings.GetString("Sparkline.InvalidFormula"))
                            throw;
                    }
                    if (sortInfo != null)
                    {
                        // Sorted goes only to owners that received Sorting.
                        foreach (RalraNo owner in viewList)
                        {
                            owner.RaiseSorted(this, -1, column, -1, columnCount, sortInfo, SortingMode.ViewIndex, false);
                        }
                    }
                    return true;
                }
            }
            finally
            {
                ReferenceStyle = originStyle;
            }
            return false;
        }
        #endregion

        [Category("Appearance")]
        [Editor(typeof(GroupFooterEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [FpDescription("SheetView.DefaultGroupFooter")]
        public DefaultGroupFooterCollection DefaultGroupFooter
        {
            // Created on first read with the sheet's current RowCount and ColumnCount; its model
            // takes the sheet name when it supports INameSupport, and a GroupDataModel gets it as
            // its footer.
            get
            {
                if (groupFooters == null)
                {
                    groupFooters = new DefaultGroupFooterCollection(this.RowCount, this.ColumnCount);

                    var nameSupport = groupFooters.Model as FarPoint.Win.Spread.Model.INameSupport;
                    if (nameSupport != null)
                    {
                        nameSupport.Name = SheetName;
                    }

                    var model = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                    if (model != null)
                    {
                        model.DefaultGroupFooter = groupFooters;
                    }
                }
                return groupFooters;
            }
            set
            {
                // A null value is ignored and the existing footer collection stays.
                if (value != null)
                {

                    int colCount = ColumnCount;
                    int rowCount = RowCount;

                    var groupModel = this.dataModel as FarPoint.Win.Spread.Model.GroupDataModel;
                    // With a GroupDataModel, sizes are compared with its TargetModel rather than
                    // the sheet's own counts.
                    if (groupModel != null)
                    {
                        FarPoint.Win.Spread.Model.ISheetDataModel targetModel = groupModel.TargetModel;
                        colCount = targetModel.ColumnCount;
                        rowCount = targetModel.RowCount;
                    }

                    // Only an exact row and column match is accepted; the new collection is named
                    // after the sheet and announced through "DefaultGroupFooter".
                    if (colCount == value.ColumnCount && rowCount == value.RowCount)
                    {

                        var nameSupport = value.Model as FarPoint.Win.Spread.Model.INameSupport;
                        if (nameSupport != null)
                        {
                            nameSupport.Name = SheetName;
                        }

                        groupFooters = value;
                        if (dataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                        {
                            (dataModel as FarPoint.Win.Spread.Model.GroupDataModel).DefaultGroupFooter = value;
                        }
                        FirePropertyChanged("DefaultGroupFooter");
                    }
                    else
                    {
                        // A size mismatch throws, with a message chosen by whether the model
                        // implements IGroupSupport.
                        if (dataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                        {
                            throw new Exception(SpreadResources.Strings.GetString("RalraNo.ObjectSizeAndGroupDataModelSizeMismatch"));
                        }
                        throw new Exception(SpreadResources.Strings.GetString("RalraNo.ObjectSizeAndSheetViewModelSizeMismatch"));
                    }
                }
            }
        }

        /// <summary>
        /// The footer is serialized only once it has been created and holds at least one entry.
        /// </summary>
        private bool ShouldSerializeDefaultGroupFooter()
        {
            return groupFooters != null && groupFooters.Count > 0;
        }
        /// <include file='doc/SheetView.xml' path='doc/Cells/*' />
        [Category("Appearance")]
        [Editor(typeof(CellsEditor), typeof(UITypeEditor))]
        [FpDescription("SheetView.Cells")]
        public Cells Cells
        {
            get 
            {
                // Created on first access and reused after that.
                if (cellsCollection == null)
                {
                    cellsCollection = new Cells(this, false, false, false, false);
                }
                return cellsCollection;
            }
        }

        /// <summary>
        /// Cells are serialized only while isRowDirty is false; Columns and Rows follow the same
        /// rule.
        /// </summary>
        protected bool ShouldSerializeCells()
        {
            return (this.isRowDirty == false);
        }

        /// <include file='doc/SheetView.xml' path='doc/Columns/*' />
        [FpDescription("SheetView.Columns")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Editor(typeof(CellsEditor), typeof(UITypeEditor))]
        [Category("Appearance")]
        public Columns Columns
        {
            get
            {
                // Created on first access and reused after that.
                if (this.columnsCollection == null)
                {
                    this.columnsCollection = new Columns(this, false, false, false, false);
                }
                return this.columnsCollection;
            }
        }

        protected bool ShouldSerializeColumns()
        {
            return (this.isRowDirty == false);
        }

        /// <include file='doc/SheetView.xml' path='doc/Rows/*' />
        [FpDescription("SheetView.Rows")]
        [Category("Appearance")]
        [Editor(typeof(CellsEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public Rows Rows
        {
            get 
            {
                // Created on first access and kept in rowCache for later reads.
                if (rowCache == null)
                {
                    rowCache = new Rows(this, false, false, false, false);
                }
                return rowCache;
            }
        }

        protected bool ShouldSerializeRows()
        {
            return (this.isRowDirty == false);
        }
    }
}
