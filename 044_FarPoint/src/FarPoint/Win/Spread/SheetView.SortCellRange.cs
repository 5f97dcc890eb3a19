/*
 * Sorts a rectangular block of sheet cells in place by swapping cells pairwise instead of
 * rebuilding the model. The method first resolves the -1 defaults. It returns null for
 * out-of-range input, spanned cells, overlapping tables or a cancelled Sorting event, and throws
 * when the range holds part of a multi-cell array formula. It then takes an order from the caller
 * or from a spreadsheet Sort object and pads it to the sort range. Walking the range, it swaps
 * value or formula, tag, style, parse format, note, sticky note and error text between view
 * positions. Model change handlers are detached during the swaps and reattached before one
 * range-wide change notification and the Sorted events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Exchanges cells to sort the specified range.
        /// </summary>
        /// <param name="row1">first row of the range, or -1 for the first row including row styles</param>
        /// <param name="column1">first column of the range, or -1 for the first column including column styles</param>
        /// <param name="row2">number of rows in the range, or -1 for all non-empty rows</param>
        /// <param name="column2">number of columns in the range, or -1 for all non-empty columns</param>
        /// <param name="sortByRows">true to sort rows, false to sort columns</param>
        /// <param name="sorts">sort keys</param>
        /// <param name="rowOrder">precomputed order, or null to compute it from the sort keys</param>
        /// <param name="IsChange">true to raise the sorting events</param>
        /// <param name="sort">existing sort to apply</param>
        /// <param name="filter">auto filter that receives the sort</param>
        /// <returns>the applied order, or null if nothing was sorted</returns>
        internal int[] SortCellRange(int row1, int column1, int row2, int column2, bool sortByRows, SortInfo[] sorts, int[] rowOrder, bool IsChange, GrapeCity.Spreadsheet.Sort sort = null, GrapeCity.Spreadsheet.AutoFilter filter = null)
        {
            // A caller-supplied order skips building a Sort object and also reverses the direction
            // of the row walk below (see offset and vRowTo).
            bool IsRowOrder = rowOrder != null;

            // The model counts are captured before the -1 defaults are resolved, so the range
            // check compares against the model's full size, not the non-empty size.
            int rowModelCount = dataModel.RowCount;
            int columnModelCount = dataModel.ColumnCount;

            // grab the values for the parts we are not going to change
            System.IFormatProvider fmt1 = null, fmt2 = null;
            // These parse-format buffers are shared by both swap branches and are reset to null
            // before every cell pair, so a value from the previous pair cannot carry into the
            // next.
            string format1 = string.Empty, format2 = string.Empty;
            // These flags record a header-inclusive start. When set, the row-level style (column
            // -1) or the column-level style (row -1) is swapped along with the cells.
            bool IsFirstRowChange = false, IsFirstColumnChange = false;

            if (row1 == -1)
            {
                row1 = 0;
                IsFirstRowChange = true;
            }
            // A row count of -1 becomes the non-empty row count when the model can report it, and
            // otherwise every model row. For example, 1000 model rows with data in the first 12
            // gives row2 = 12 on a model implementing INonEmptyCells.
            if (row2 == -1)
            {
                if (dataModel is INonEmptyCells)
                    row2 = ((INonEmptyCells)dataModel).NonEmptyRowCount;
                else
                    row2 = rowModelCount;
            }
            if (column1 == -1)
            {
                column1 = 0;
                IsFirstColumnChange = true;
            }
            // After these defaults, the check below returns null for a start outside the model, a
            // zero or negative count, or a range running past the end (row1 = 8, row2 = 3 in a
            // 10-row model gives 11 > 10). It also returns null when there are neither sort keys
            // nor a given order.
            if (column2 == -1)
            {
                if (dataModel is INonEmptyCells)
                    column2 = ((INonEmptyCells)dataModel).NonEmptyColumnCount;
                else
                    column2 = columnModelCount;
            }
            // anything to do?
            if ((row1 < 0) || (row1 >= rowModelCount) || (column1 < 0) || (column1 >= columnModelCount) || (row2 <= 0) || ((row1 + row2) > rowModelCount) || (column2 <= 0) || ((column1 + column2) > columnModelCount) || (((sorts == null) || (sorts.Length == 0)) && !IsRowOrder))
                return null;

            // protect spanned cells
            if (HasSpanInRange(row1, column1, row2, column2))
                return null;

            // This is declared once and reused by both swap branches. It holds the first cell's
            // sticky-note style while the second cell's style is copied over.
            FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo stickyNote;

            System.Collections.Generic.List<ITableRange> list = null;
            // Table ranges are looked up only when state is not being saved. Any table
            // intersecting the range makes the sort return null without changing anything.
            if (isSavingState == false && tableRanges3.TableCount > 0)
            {
                list = tableRanges3.Find(row1, column1, row2, column2);
                if ((list != null) && (list.Count > 0))
                    return null;
            }

            // A multi-cell array formula inside the range aborts with an exception rather than a
            // null return, so callers must be prepared to catch it.
            if (worksheet.ContainMultiCellsArrayFormula(row1, column1, row2, column2))
                throw new System.NotSupportedException(SpreadResources.Strings.GetString("ArrayFormula.ChangePartOfArray"));

            // force end editing
            foreach (FarPoint.Win.Spread.SpreadView myview in this.spreadViews)
            {
                // Cell editors and filter-bar editors on every view are closed first, so a pending
                // edit is ended before cells move under it.
                if (myview.EditMode)
                    myview.StopCellEditing();
                if (myview.FilterBarEditMode)
                    myview.StopFilterBarEditing();
            }
            
            // This list holds the distinct owners notified of Sorting, each added once. It is
            // reused at the end to raise Sorted on the same owners.
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            if (IsChange && sorts != null)
            {
                foreach (SpreadView myview in this.spreadViews)
                {
                    if (myview.Owner != null && !al.Contains(myview.Owner))
                    {
                        // An owner returning true from RaiseSorting cancels the whole operation
                        // before any data is touched. Owners already notified then receive no
                        // Sorted event.
                        if (myview.Owner.RaiseSorting(this, row1, column1, row2, column2, sorts, FarPoint.Win.Spread.SortingMode.RangeSorting, sortByRows))
                            return null;
                        al.Add(myview.Owner);
                    }
                }
            }

            // An order is computed only when none was supplied. A supplied order is used as given,
            // without the padding below.
            if (!IsRowOrder)
            {
                GrapeCity.Spreadsheet.Sort sortInfo;
                // sort info from AutoFilter
                if (sort != null)
                {
                    // Sort settings come from one of three sources. The given sort can be copied
                    // into the filter's own Sort, which is then used. The given sort can be used
                    // alone. Otherwise a new Sort from the workbook factory is built from this
                    // range and the keys.
                    if (filter != null)
                    {
                        SortExtensions.CopySortFields(filter.Sort, sort, true);
                        sortInfo = filter.Sort;
                    }
                    else
                    {
                        sortInfo = sort;
                    }
                }
                else
                {
                    // Row sorts map to SortOrientation.Columns and column sorts to
                    // SortOrientation.Rows. The Reference takes inclusive end cells, so row1 = 2
                    // with row2 = 5 covers rows 2 through 6.
                    sortInfo = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.BookSet.Factory).GetSort(worksheet);
                    if (sortByRows)
                    {
                        sortInfo.Orientation = GrapeCity.Spreadsheet.SortOrientation.Columns;
                        sortInfo.Range = new GrapeCity.Spreadsheet.Reference(row1, column1, row1 + row2 - 1, column1 + column2 - 1);
                    }
                    else
                    {
                        sortInfo.Orientation = GrapeCity.Spreadsheet.SortOrientation.Rows;
                        sortInfo.Range = new GrapeCity.Spreadsheet.Reference(row1, column1, row1 + row2 - 1, column1 + column2 - 1);
                    }
                    // Header is set to No so the first row or column of the range takes part in
                    // the sort. The SortInfo keys are then applied onto the Sort.
                    sortInfo.Header = GrapeCity.Spreadsheet.YesNoGuess.No;
                    SortExtensions.ApplySortInfos(sortInfo, sorts);
                }
                // sorting row
                if (sortInfo.Count != 0)
                {
                    // Apply returns the order that the swap loops consume. With no sort fields,
                    // rowOrder stays null and the method ends without changes.
                    rowOrder = (int[])sortInfo.Apply(false, AutoSortFrozenRows);
                }
                // The padding length comes from the Sort's own range, which for a given sort or
                // filter may differ from row1 and row2. A Row of -1 means the whole sheet, so
                // every worksheet row is counted.
                int sortRow = sortInfo.Range.Row;
                int sortRow2 = sortInfo.Range.Row2;
                int sortRowCount = sortRow2 - sortRow + 1;
                if (sortRow == -1)
                {
                    sortRow = 0;
                    sortRow2 = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount - 1;
                    sortRowCount = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount;
                }
                int frozenRow = FrozenRowCount;
                // When Apply returns fewer entries than the range has rows, a full-length order is
                // built. It holds identity entries for frozen rows that are excluded from sorting,
                // then the returned order, then identity entries for the rest.
                if (rowOrder != null && rowOrder.Length < sortRowCount)
                {
                    int[] newRowOrder = new int[sortRowCount];
                    int currentIndex = 0;
                    // Worked example: sortRow = 0, sortRowCount = 10, frozenRow = 2 and a 5-entry
                    // order. Positions 0 and 1 hold 0 and 1, positions 2 to 6 hold the returned
                    // order, and positions 7 to 9 hold 7, 8 and 9.
                    if (!AutoSortFrozenRows && frozenRow > sortRow)
                    {
                        currentIndex = 0;
                        for (; currentIndex < frozenRow - sortRow; currentIndex++)
                        {
                            newRowOrder[currentIndex] = currentIndex + sortRow;
                        }
                    }
                    System.Array.Copy(rowOrder, 0, newRowOrder, currentIndex, rowOrder.Length);
                    currentIndex += rowOrder.Length;
                    for (; currentIndex < sortRowCount; currentIndex++)
                    {
                        newRowOrder[currentIndex] = currentIndex + sortRow;
                    }
                    rowOrder = newRowOrder;
                }
            }
            // This order is shared by both branches. Null here means there is nothing to do, and
            // the method falls through to the final return with no model change and no Sorted
            // event.
            int[] newOrder = rowOrder;

            // change data
            if (newOrder != null)
            {
                // The change, error-text and style handlers are detached so the many single-cell
                // writes below do not each raise events. The normal end and the DataView failure
                // path both reattach them, and any new return added inside the loop must do the
                // same.
                dataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
                IErrorTextSupport errModel = dataModel as IErrorTextSupport;
                if (errModel != null)
                {
                    errModel.CellErrorTextChanged -= new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                    errModel.RowErrorTextChanged -= new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
                }
                styleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);

                FarPoint.Win.Spread.Model.DefaultSheetDataModel modelOnly = dataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
                // Automatic calculation is switched off for the swaps and restored in the finally
                // block, so formulas are not recalculated after each moved cell.
                bool autoC = (modelOnly != null) ? modelOnly.AutoCalculation : false;

                FarPoint.Win.Spread.Model.WorksheetDataModel defModel = dataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                FarPoint.Win.Spread.Model.IExpressionSupport dataModelE = dataModel as FarPoint.Win.Spread.Model.IExpressionSupport;
                FarPoint.Win.Spread.Model.WorksheetStyleModel spreadStyleModel = styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                
                // accessor marks the worksheet model, which uses GrapeCity expressions and
                // whole-cell style Swap. IsAccessor marks a model exposing FarPoint CalcEngine
                // expressions and is consulted only when accessor is false.
                bool accessor = (defModel != null);
                bool IsAccessor = (dataModelE != null);
                try
                {
                    if (modelOnly != null)
                        modelOnly.AutoCalculation = false;
                    // rows
                    if (sortByRows)
                    {
                        // With a given order the walk runs bottom-up from the last row, and
                        // otherwise top-down. For example, row1 = 3 with row2 = 4 visits 6, 5, 4,
                        // 3 with an order and 3, 4, 5, 6 without.
                        int offset = IsRowOrder ? -1 : 1;

                        int r = 0;
                        int vRow;
                        int vRowTo = IsRowOrder ? row1 + row2 - 1 : row1;

                        object modelInfo;
                        int modelColumn;
                        int modelRowFrom, modelRowTo;
                        object objData1, objData2;
                        bool hasEx1, hasEx2;
                        for (; r < row2; r++)
                        {
                            // ResolveSortTarget gives the view row to exchange with the current
                            // position. When it equals the current position, that row is left in
                            // place and only the position advances.
                            vRow = ResolveSortTarget(newOrder, row1, vRowTo, row2, true);
                            if (vRowTo != vRow)
                            {
                                // View positions are converted to model indices because the data
                                // and style models are addressed by model row and column.
                                modelRowFrom = GetModelRowFromViewRow(vRowTo);
                                modelRowTo = GetModelRowFromViewRow(vRow);

                                modelInfo = null;

                                // With a header-inclusive start, the row-level style (column -1)
                                // moves with the row. This uses Swap on the worksheet style model,
                                // or a get/set exchange through a temporary on other models.
                                if (IsFirstColumnChange)
                                {
                                    if (accessor)
                                        spreadStyleModel.Swap(modelRowFrom, -1, modelRowTo, -1, 1, 1);
                                    else
                                    {
                                        modelInfo = styleModel.GetDirectInfo(modelRowFrom, -1, null);
                                        styleModel.SetDirectInfo(modelRowFrom, -1, styleModel.GetDirectInfo(modelRowTo, -1, null));
                                        styleModel.SetDirectInfo(modelRowTo, -1, (StyleInfo)modelInfo);
                                    }
                                }

                                // move data
                                for (int c = column1; c < column1 + column2; c++)
                                {
                                    modelColumn = GetModelColumnFromViewColumn(c);

                                    // save the ones we are replacing
                                    objData1 = dataModel.GetValue(modelRowFrom, modelColumn);
                                    // Both values are read before either cell is written, because
                                    // writing one first would lose it.
                                    objData2 = dataModel.GetValue(modelRowTo, modelColumn);
                                    // need additional support for format strings in/out

                                    if (styleModel is IParseFormatSupport && (!accessor || IsFirstColumnChange))
                                    {
                                        // Parse formats are exchanged here except when the
                                        // worksheet style model is in use without a
                                        // header-inclusive start. Each pair is reset to null
                                        // before being read by reference.
                                        IParseFormatSupport styleModelP = (IParseFormatSupport)styleModel;
                                        fmt1 = null;
                                        fmt2 = null;
                                        format1 = null;
                                        format2 = null;

                                        styleModelP.GetParseFormat(modelRowFrom, modelColumn, ref format1, ref fmt1);
                                        styleModelP.GetParseFormat(modelRowTo, modelColumn, ref format2, ref fmt2);

                                        styleModelP.SetParseFormat(modelRowFrom, modelColumn, format2, fmt2);
                                        styleModelP.SetParseFormat(modelRowTo, modelColumn, format1, fmt1);
                                    }
                                    // set the data to the others
                                    hasEx1 = hasEx2 = false;
                                    // A formula moves as a formula: each expression is written to
                                    // the other cell, and its flag stops the plain value below
                                    // from overwriting it.
                                    if (accessor)
                                    {
                                        GrapeCity.CalcEngine.Expression expr1, expr2;

                                        expr1 = defModel.GetGcExpression(modelRowFrom, modelColumn);
                                        expr2 = defModel.GetGcExpression(modelRowTo, modelColumn);

                                        if (expr1 != null)
                                        {
                                            hasEx1 = true;
                                            defModel.SetExpression(modelRowTo, modelColumn, expr1, false);
                                        }
                                        if (expr2 != null)
                                        {
                                            hasEx2 = true;
                                            defModel.SetExpression(modelRowFrom, modelColumn, expr2, false);
                                        }
                                    }
                                    else if (IsAccessor)
                                    {
                                        FarPoint.CalcEngine.Expression expr1 = dataModelE.GetExpression(modelRowFrom, modelColumn);
                                        FarPoint.CalcEngine.Expression expr2 = dataModelE.GetExpression(modelRowTo, modelColumn);
                                        
                                        if (expr1 != null)
                                        {
                                            hasEx1 = true;
                                            dataModelE.SetExpression(modelRowTo, modelColumn, expr1);
                                        }
                                        if (expr2 != null)
                                        {
                                            hasEx2 = true;
                                            dataModelE.SetExpression(modelRowFrom, modelColumn, expr2);
                                        }
                                    }
                                    // A value is written only where the incoming cell had no
                                    // formula. For example, a formula in the from-row and 5 in the
                                    // to-row leaves the formula in the to-row and 5 in the
                                    // from-row.
                                    if (!hasEx2)
                                        dataModel.SetValue(modelRowFrom, modelColumn, objData2);
                                    if (!hasEx1)
                                        dataModel.SetValue(modelRowTo, modelColumn, objData1);

                                    
                                    // Tags are exchanged through one temporary. objData1 can be
                                    // reused because the value it held has already been written.
                                    objData1 = dataModel.GetTag(modelRowFrom, modelColumn);
                                    dataModel.SetTag(modelRowFrom, modelColumn, dataModel.GetTag(modelRowTo, modelColumn));
                                    dataModel.SetTag(modelRowTo, modelColumn, objData1);

                                    // move the style
                                    if (accessor)
                                    {
                                        // On the worksheet style model, the per-cell Swap is
                                        // skipped when the row-level Swap above ran. Other models
                                        // exchange the direct style info cell by cell.
                                        if (!IsFirstColumnChange)
                                            spreadStyleModel.Swap(modelRowFrom, modelColumn, modelRowTo, modelColumn, 1, 1);
                                    }
                                    else
                                    {
                                        modelInfo = styleModel.GetDirectInfo(modelRowFrom, modelColumn, null);
                                        styleModel.SetDirectInfo(modelRowFrom, modelColumn, styleModel.GetDirectInfo(modelRowTo, modelColumn, null));
                                        styleModel.SetDirectInfo(modelRowTo, modelColumn, (StyleInfo)modelInfo);
                                    }

                                    // Notes use model indices, while sticky-note styles are read
                                    // and written by view row and column. The first cell's note
                                    // and style are saved before the second cell's overwrite them.
                                    objData1 = dataModel.GetNote(modelRowFrom, modelColumn);
                                    stickyNote = GetStickyNoteStyleInfo(vRowTo, c);

                                    dataModel.SetNote(modelRowFrom, modelColumn, dataModel.GetNote(modelRowTo, modelColumn));
                                    SetStickyNoteStyleInfo(vRowTo, c, GetStickyNoteStyleInfo(vRow, c));

                                    dataModel.SetNote(modelRowTo, modelColumn, (string)objData1);
                                    SetStickyNoteStyleInfo(vRow, c, stickyNote);

                                    if (errModel != null)
                                    {
                                        string s = errModel.GetCellErrorText(modelRowFrom, modelColumn);
                                        errModel.SetCellErrorText(modelRowFrom, modelColumn, errModel.GetCellErrorText(modelRowTo, modelColumn));
                                        errModel.SetCellErrorText(modelRowTo, modelColumn, s);
                                    }
                                }
                                // For a bound sheet, EndEdit is called on the DataRowViews of both
                                // swapped rows to commit the swapped values to the data source.
                                // Rows outside the DataView are skipped.
                                if (DataSource != null && DataModel is IDataSourceSupport)
                                {
                                    IDataSourceSupport tempDataModel = null;

                                    tempDataModel = (IDataSourceSupport)DataModel;
                                    DataView tDV = tempDataModel.GetDataView(false);
                                    if (tDV != null)
                                    {
                                        int dataRowFrom = tempDataModel.GetDataRowFromModelRow(modelRowFrom);
                                        int dataRowTo = tempDataModel.GetDataRowFromModelRow(modelRowTo);

                                        DataRowView tRV = null;

                                        if (dataRowFrom >= 0 && dataRowFrom < tDV.Count)
                                        {
                                            // throwException stays true only when EndEdit on the
                                            // from-row fails. In that case EndEdit on the to-row
                                            // is still attempted, and any error there is
                                            // swallowed.
                                            bool throwException = true;
                                            try
                                            {
                                                tRV = tDV[dataRowFrom];
                                                tRV.EndEdit();
                                                throwException = false;

                                                if (dataRowTo >= 0 && dataRowTo < tDV.Count)
                                                {
                                                    tRV = tDV[dataRowTo];
                                                    tRV.EndEdit();
                                                }
                                            }
                                            catch
                                            {
                                                if (throwException)
                                                {
                                                    try
                                                    {
                                                        tRV = tDV[dataRowTo];
                                                        tRV.EndEdit();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                // Any EndEdit failure stops the sort after this
                                                // pair: the formula boxes are refreshed, the
                                                // handlers reattached and null returned. The finally
                                                // block still restores AutoCalculation, but no
                                                // change notification or Sorted event is raised.
                                                foreach (FarPoint.Win.Spread.SpreadView myview in this.spreadViews)
                                                    myview.RefreshFormulaTextBox(false);

                                                if (dataModel is FarPoint.Win.Spread.Model.BaseSheetDataModel)
                                                    ((BaseSheetDataModel)dataModel).AddChangedHandler(new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged));
                                                else
                                                    dataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
                                                styleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
                                                if (errModel != null)
                                                {
                                                    errModel.CellErrorTextChanged += new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                                                    errModel.RowErrorTextChanged += new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
                                                }
                                                return null;
                                            }
                                        }
                                    }
                                }
                            }
                            // The position advances one step in the direction chosen by offset.
                            vRowTo += offset;
                        }
                    }
                    // columns
                    else
                    {
                        // The column sort mirrors the row walk but always moves left to right.
                        // Here r is a view column, not a row.
                        for (int r = column1; r < column1 + column2; r++)
                        {
                            // ResolveSortTarget is called with false for columns. vColumn is the
                            // view column swapped with r, and an equal value leaves the column in
                            // place.
                            int vColumn = ResolveSortTarget(newOrder, column1, r, column2, false);
                            if (r != vColumn)
                            {
                                int modelColumn = GetModelColumnFromViewColumn(r);
                                int modelColumn2 = GetModelColumnFromViewColumn(vColumn);

                                object modelInfo = null;
                                // The column-level style (row -1) moves with the column only when
                                // a header-inclusive row start was requested.
                                if (IsFirstRowChange)
                                {
                                    if (accessor)
                                        spreadStyleModel.Swap(-1, modelColumn, -1, modelColumn2, 1, 1);
                                    else
                                    {
                                        modelInfo = styleModel.GetDirectInfo(-1, modelColumn, null);
                                        styleModel.SetDirectInfo(-1, modelColumn, styleModel.GetDirectInfo(-1, modelColumn2, null));
                                        styleModel.SetDirectInfo(-1, modelColumn2, (StyleInfo)modelInfo);
                                    }
                                }

                                // move data
                                for (int vr = row1; vr < row1 + row2; vr++)
                                {
                                    // For each row in the range, the cells at the two model
                                    // columns are exchanged. The value, formula, tag, style, note
                                    // and error-text steps are the same as in the row branch.
                                    int modelRow = GetModelRowFromViewRow(vr);
                                    // move the ones we are replacing
                                    object objData1 = dataModel.GetValue(modelRow, modelColumn);
                                    object objData2 = dataModel.GetValue(modelRow, modelColumn2);
                                    // need additional support for format strings in/out
                                    if (styleModel is IParseFormatSupport && (!accessor || IsFirstColumnChange))
                                    {
                                        // Parse formats are exchanged with the same
                                        // reset-then-read steps, under the same condition as the
                                        // row branch.
                                        IParseFormatSupport styleModelP = (IParseFormatSupport)styleModel;
                                        fmt1 = null;
                                        fmt2 = null;
                                        format1 = null;
                                        format2 = null;

                                        styleModelP.GetParseFormat(modelRow, modelColumn, ref format1, ref fmt1);
                                        styleModelP.GetParseFormat(modelRow, modelColumn2, ref format2, ref fmt2);

                                        styleModelP.SetParseFormat(modelRow, modelColumn, format2, fmt2);
                                        styleModelP.SetParseFormat(modelRow, modelColumn2, format1, fmt1);
                                    }
                                    // set the data to the others
                                    bool hasEx1, hasEx2;
                                    hasEx1 = hasEx2 = false;
                                    if (accessor)
                                    {
                                        GrapeCity.CalcEngine.Expression expr1, expr2;

                                        expr1 = defModel.GetGcExpression(modelRow, modelColumn);
                                        expr2 = defModel.GetGcExpression(modelRow, modelColumn2);

                                        if (expr1 != null)
                                        {
                                            hasEx1 = true;
                                            defModel.SetExpression(modelRow, modelColumn2, expr1, false);
                                        }
                                        if (expr2 != null)
                                        {
                                            hasEx2 = true;
                                            defModel.SetExpression(modelRow, modelColumn, expr2, false);
                                        }
                                    }
                                    else if (IsAccessor)
                                    {
                                        FarPoint.CalcEngine.Expression expr1 = dataModelE.GetExpression(modelRow, modelColumn);
                                        FarPoint.CalcEngine.Expression expr2 = dataModelE.GetExpression(modelRow, modelColumn2);

                                        if (expr1 != null)
                                        {
                                            hasEx1 = true;
                                            dataModelE.SetExpression(modelRow, modelColumn2, expr1);
                                        }
                                        if (expr2 != null)
                                        {
                                            hasEx2 = true;
                                            dataModelE.SetExpression(modelRow, modelColumn, expr2);
                                        }
                                    }

                                    // A cell whose incoming content is a formula keeps it; only
                                    // cells receiving a plain value are written here.
                                    if (!hasEx2)
                                        dataModel.SetValue(modelRow, modelColumn, objData2);
                                    if (!hasEx1)
                                        dataModel.SetValue(modelRow, modelColumn2, objData1);

                                    objData1 = dataModel.GetTag(modelRow, modelColumn);
                                    dataModel.SetTag(modelRow, modelColumn, dataModel.GetTag(modelRow, modelColumn2));
                                    dataModel.SetTag(modelRow, modelColumn2, objData1);
                                    // move the style
                                    if (accessor)
                                    {
                                        // The per-cell Swap on the worksheet style model is
                                        // skipped when the column-level Swap above ran.
                                        if (!IsFirstRowChange)
                                            spreadStyleModel.Swap(modelRow, modelColumn, modelRow, modelColumn2, 1, 1);
                                    }
                                    else
                                    {
                                        modelInfo = styleModel.GetDirectInfo(modelRow, modelColumn, null);
                                        styleModel.SetDirectInfo(modelRow, modelColumn, styleModel.GetDirectInfo(modelRow, modelColumn2, null));
                                        styleModel.SetDirectInfo(modelRow, modelColumn2, (StyleInfo)modelInfo);
                                    }

                                    objData1 = dataModel.GetNote(modelRow, modelColumn);
                                    
                                    // The sticky-note style at view position (vr, r) is saved
                                    // before it is overwritten, then placed at (vr, vColumn).
                                    stickyNote = GetStickyNoteStyleInfo(vr, r);
                                    dataModel.SetNote(modelRow, modelColumn, dataModel.GetNote(modelRow, modelColumn2));
                                    SetStickyNoteStyleInfo(vr, r, GetStickyNoteStyleInfo(vr, vColumn));
                                    dataModel.SetNote(modelRow, modelColumn2, (string)objData1);
                                    SetStickyNoteStyleInfo(vr, vColumn, stickyNote);
                                    if (errModel != null)
                                    {
                                        string s = errModel.GetCellErrorText(modelRow, modelColumn);
                                        errModel.SetCellErrorText(modelRow, modelColumn, errModel.GetCellErrorText(modelRow, modelColumn2));
                                        errModel.SetCellErrorText(modelRow, modelColumn2, s);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // This restores the caller's AutoCalculation setting even if a swap throws.
                    // The handlers detached above are not reattached in this block.
                    if (modelOnly != null)
                        modelOnly.AutoCalculation = autoC;
                }
                // A BaseSheetDataModel reattaches through AddChangedHandler, and other models
                // through the Changed event.
                if (dataModel is BaseSheetDataModel)
                    ((BaseSheetDataModel)dataModel).AddChangedHandler(new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged));
                else
                    dataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(OnDataModelChanged);
                if (errModel != null)
                {
                    errModel.CellErrorTextChanged += new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                    errModel.RowErrorTextChanged += new FarPoint.Win.Spread.Model.DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
                }
                styleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(OnStyleModelChanged);
                // One change notification for the whole requested range stands in for the per-cell
                // events suppressed during the swaps.
                FireCellChangedDetail(row1, column1, row2, column2);
                // Sorted goes only to the owners that received Sorting, and only when the call
                // came with IsChange and sort keys.
                if (IsChange && sorts != null)
                {
                    foreach (FarPoint.Win.Spread.RalraNo fps in al)
                    {
                        fps.RaiseSorted(this, row1, column1, row2, column2, sorts, FarPoint.Win.Spread.SortingMode.RangeSorting, sortByRows);
                    }
                }
                // The applied order is returned, so a caller can pass it back as rowOrder.
                return newOrder;
            }
            // This is reached only when no order was given and the Sort had no fields, so it
            // returns null.
            return newOrder;
        }
    }
}
