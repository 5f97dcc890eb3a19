/*
 * Sorts a rectangular block of sheet cells, either by rows or by columns, by physically swapping
 * cell contents in the sheet's data and style models. SortRangeCore first normalizes and validates
 * the range, refusing spans, table overlaps and multi-cell array formulas, and stops any open
 * editor. It can ask the owning controls for permission through Sorting events. An order array is
 * then taken from the caller or produced by a spreadsheet Sort object, and each cell's value,
 * expression, tag, style, parse format, note, sticky-note style and error text is swapped pair by
 * pair. Model change handlers and auto-calculation are suspended during the swaps and restored
 * afterwards, followed by one range-changed notification and the Sorted events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Returns the order used, or null when nothing was sorted. visible true sorts rows (sort
        /// orientation Rows), false sorts columns. A non-null order skips the sort engine and is
        /// applied as given. bMirror enables the Sorting/Sorted events on owning controls. Null
        /// comes back for an invalid range, spans, overlapping tables, a cancelled Sorting event, a
        /// sort with no keys, or a failed EndEdit on a bound data row.
        /// </summary>
        internal int[] SortRangeCore(int row, int column, int rowCount, int columnCount, bool visible, SortInfo[] sortInfo, int[] order, bool bMirror, GrapeCity.Spreadsheet.Sort sort = null, GrapeCity.Spreadsheet.AutoFilter filter = null)
        {
            // With a custom order the sort engine is skipped, and the row walk below runs
            // bottom-up (step -1) instead of top-down.
            bool customOrder = order != null;
            int modelRowCount = dataModel.RowCount;
            int modelColumnCount = dataModel.ColumnCount;
            int col1, row1, row2, col2, mrow1, mcol2;
            int[] orderOut;
            // Scratch holders reused across swaps; value1 serves as the temporary for tags,
            // styles, notes and expressions alike.
            object value1, value2, value3;
            IFormatProvider provider1 = null;
            IFormatProvider provider2 = null;
            string format1 = String.Empty;
            string format2 = String.Empty;
            // Both flags record that -1 was passed for row or column. They make the swaps include
            // the column-level (row -1) or row-level (column -1) style and change which per-cell
            // style and parse-format swaps run.
            bool visibleOnly = false;
            bool notVisible = false;
            bool empty1 = false;
            bool empty2 = false;

            // Check invalid paramters.
            if (row == -1)
            {
                // Row -1 means the range starts at row 0; visibleOnly later makes the column
                // branch swap the whole-column style at row index -1.
                row = 0;
                visibleOnly = true;
            }
            if (rowCount == -1)
            {
                // The count comes from NonEmptyRowCount when the model implements INonEmptyCells,
                // otherwise it is the full model row count.
                if (dataModel is INonEmptyCells)
                    rowCount = ((INonEmptyCells)dataModel).NonEmptyRowCount;
                else
                    rowCount = modelRowCount;
            }
            if (column == -1)
            {
                column = 0;
                // Column -1 sets notVisible, which makes the row branch swap the whole-row style
                // at column index -1.
                notVisible = true;
            }
            if (columnCount == -1)
            {
                if (dataModel is INonEmptyCells)
                    columnCount = ((INonEmptyCells)dataModel).NonEmptyColumnCount;
                else
                    columnCount = modelColumnCount;
            }

            // Because && binds tighter than ||, the last clause rejects only a call with no sort
            // keys and no custom order. Example: a 100-row model with row 95 and rowCount 10 gives
            // 105 > 100, so null is returned before anything changes.
            if (row < 0 || row >= modelRowCount || column < 0 || column >= modelColumnCount || rowCount <= 0 || row + rowCount > modelRowCount
                || columnCount <= 0 || column + columnCount > modelColumnCount || (sortInfo == null || sortInfo.Length == 0) && !customOrder)
                return null;

            // Merged spans inside the range make the pairwise swaps impossible, so the call ends
            // with null and nothing modified.
            if (HasSpanInRange(row, column, rowCount, columnCount))
                return null;


            StickyNoteStyleInfo temp;

            List<ITableRange> ranges = null;
            // Any table overlapping the range aborts the sort with null, unless
            // SuppressTableRangeCheck is set.
            if (!SuppressTableRangeCheck && TableModel.Count > 0)
            {
                List<ITableRange> items = TableModel.Find(row, column, rowCount, columnCount);
                ranges = items;
                if (ranges != null && ranges.Count > 0)
                    return null;
            }

            // Unlike the other rejections, this one throws, using the resource message for
            // changing part of an array.
            if (worksheet.ContainMultiCellsArrayFormula(row, column, rowCount, columnCount))
                throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("ArrayFormula.ChangePartOfArray"));

            // Stop editing
            foreach (SpreadView view in spreadViews)
            {
                // Editing is ended in every view, so no open editor or filter-bar editor sits over
                // a cell whose content is about to move.
                if (view.EditMode)
                    view.StopCellEditing();
                if (view.FilterBarEditMode)
                    view.StopFilterBarEditing();
            }

            // Raise the sorting event on each owning control.


            ArrayList sheetViews = new ArrayList();
            // Each distinct owning control gets Sorting once. A true result from RaiseSorting
            // cancels the whole sort before any change. The collected owners later receive Sorted.
            if (bMirror)
            {
                if (sortInfo != null)
                {
                    foreach (SpreadView view in spreadViews)
                    {
                        if (view.Owner != null && !sheetViews.Contains(view.Owner))
                        {
                            if (view.Owner.RaiseSorting(this, row, column, rowCount, columnCount, sortInfo, SortingMode.RangeSorting, visible))
                                return null;
                            sheetViews.Add(view.Owner);
                        }
                    }
                }
            }

            if (!customOrder)
            {
                GrapeCity.Spreadsheet.Sort s;
                // With a filter present, the given sort is copied into filter.Sort, and the
                // filter's own Sort object is the one applied.
                if (sort != null)
                {
                    if (filter != null)
                    {
                        SortApplier.CopySort(filter.Sort, sort, true);
                        s = filter.Sort;
                    }
                    else
                    {
                        s = sort;
                    }
                }
                else
                {
                    // A fresh Sort from the workbook factory is built from the arguments. Header
                    // No keeps the first row or column of the range inside the sort.
                    s = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.WorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.Worksheet)worksheet);
                    if (visible)
                    {
                        s.Orientation = GrapeCity.Spreadsheet.SortOrientation.Rows;
                        s.Range = new GrapeCity.Spreadsheet.Reference(row, column, row + rowCount - 1, column + columnCount - 1);
                    }
                    else
                    {
                        s.Orientation = GrapeCity.Spreadsheet.SortOrientation.Columns;
                        s.Range = new GrapeCity.Spreadsheet.Reference(row, column, row + rowCount - 1, column + columnCount - 1);
                    }
                    s.Header = GrapeCity.Spreadsheet.YesNoGuess.No;
                    SortApplier.ApplySortInfos(s, sortInfo);
                }

                // Apply runs only when the sort has keys. Otherwise order stays null (customOrder
                // is false here), and the method ends by returning null at the bottom.
                if (s.Count != 0)
                    order = (int[])s.Apply(false, AutoSortFrozenRows);
                // Range.Row of -1 stands for whole columns; it is widened to rows 0 through
                // worksheet.RowCount - 1.
                int row1sort = s.Range.Row;
                int row2sort = s.Range.Row2;
                int rowCountSort = row2sort - row1sort + 1;
                if (row1sort == -1)
                {
                    row1sort = 0;
                    row2sort = worksheet.RowCount - 1;
                    rowCountSort = worksheet.RowCount;
                }

                int cnt = this.FrozenRowCount;
                // A short order is padded to the full row count with identity entries. Frozen rows
                // come first when AutoSortFrozenRows is off. Example: row1sort 0, rowCountSort 10,
                // 2 frozen rows, 5 sorted entries gives [0, 1, the 5 entries, 7, 8, 9].
                if (order != null && order.Length < rowCountSort)
                {
                    int[] newOrder = new int[rowCountSort];
                    int i = 0;
                    if (!AutoSortFrozenRows && cnt > row1sort)
                    {
                        for (i = 0; i < cnt - row1sort; i++)
                        {
                            newOrder[i] = i + row1sort;
                        }
                    }

                    Array.Copy(order, 0, newOrder, i, order.Length);
                    i += order.Length;
                    for (; i < rowCountSort; i++)
                    {
                        newOrder[i] = i + row1sort;
                    }
                    order = newOrder;
                }

            }
            // orderOut is what the swap loops read and what a successful call returns.
            orderOut = order;
            if (orderOut != null)
            {


                // Change handlers are detached so the many per-cell Get/Set calls below do not
                // reach OnDataModelChanged, OnStyleModelChanged or the error-text handlers. They
                // are reattached afterwards, and one NotifyCellRangeChanged call replaces them.
                dataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                IErrorTextSupport errorSupport = dataModel as IErrorTextSupport;
                if (errorSupport != null)
                {
                    errorSupport.CellErrorTextChanged -= new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                    errorSupport.RowErrorTextChanged -= new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
                }
                styleModel.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);

                DefaultSheetDataModel dsDataModel = dataModel as DefaultSheetDataModel;
                // Auto-calculation is switched off only on a DefaultSheetDataModel. The finally
                // block restores the saved value, including on the early return from the
                // data-binding catch.
                bool oldAutoCalc = (dsDataModel != null) ? dsDataModel.AutoCalculation : false;

                WorksheetDataModel wsDataModel = dataModel as WorksheetDataModel;
                IExpressionSupport expressionSupport = dataModel as IExpressionSupport;
                WorksheetStyleModel wsStyleModel = styleModel as WorksheetStyleModel;
                // A worksheet-backed model uses GcExpression and WorksheetStyleModel.Swap. Other
                // models with IExpressionSupport use FarPoint expressions and direct style
                // get/set.
                bool isWorksheetData = (wsDataModel != null);
                bool isExpressionSupport = (expressionSupport != null);
                try
                {
                    if (dsDataModel != null)
                        dsDataModel.AutoCalculation = false;

                    GrapeCity.CalcEngine.Expression s1, s2;
                    if (visible)
                    {
                        // row2 is the view row currently being filled: the top row moving down, or
                        // with a custom order the bottom row moving up, one step per pass for
                        // rowCount passes.
                        int step = customOrder ? -1 : 1;
                        row2 = customOrder ? (row + rowCount - 1) : row;
                        for (mrow1 = row; mrow1 < row + rowCount; mrow1++)
                        {
                            // The view row paired with row2 is taken from orderOut; when it equals
                            // row2 the row is left as it is.
                            int index = GetNextViewIndex(orderOut, row, row2, rowCount, true);

                            if (row2 != index)
                            {
                                // Data and styles are addressed by model rows, while sticky-note
                                // style info below uses view coordinates (row2/index and col1).
                                row1 = GetModelRowFromViewRow(row2);
                                int row3 = GetModelRowFromViewRow(index);


                                // In whole-row mode the row-level style at column -1 is swapped.
                                // On a worksheet style model the per-cell style swap further down
                                // is then skipped.
                                if (notVisible)
                                {
                                    if (isWorksheetData) wsStyleModel.Swap(row1, -1, row3, -1, 1, 1);
                                    else
                                    {
                                        value1 = styleModel.GetDirectInfo(row1, -1, null);
                                        styleModel.SetDirectInfo(row1, -1, styleModel.GetDirectInfo(row3, -1, null));
                                        styleModel.SetDirectInfo(row3, -1, (StyleInfo)value1);
                                    }
                                }

                                for (col1 = column; col1 < column + columnCount; col1++)
                                {
                                    col2 = GetModelColumnFromViewColumn(col1);
                                    value2 = dataModel.GetValue(row1, col2);
                                    value3 = dataModel.GetValue(row3, col2);

                                    // Parse formats are swapped for non-worksheet data, or for
                                    // worksheet data only in whole-row mode.
                                    if (styleModel is IParseFormatSupport && (!isWorksheetData || notVisible))
                                    {
                                        IParseFormatSupport temp1 = (IParseFormatSupport)styleModel;
                                        provider1 = null;
                                        provider2 = null;
                                        format1 = null;
                                        format2 = null;
                                        temp1.GetParseFormat(row1, col2, ref format1, ref provider1);
                                        temp1.GetParseFormat(row3, col2, ref format2, ref provider2);
                                        temp1.SetParseFormat(row1, col2, format2, provider2);
                                        temp1.SetParseFormat(row3, col2, format1, provider1);
                                    }
                                    // emptyN true means the other cell just received this cell's
                                    // expression, so its plain value must not be written over it.
                                    // Example: row1 holds a formula and row3 holds 5: row3 gets
                                    // the formula, and row1 gets 5.
                                    empty1 = false;
                                    empty2 = false;
                                    if (isWorksheetData)
                                    {
                                        s1 = wsDataModel.GetGcExpression(row1, col2);
                                        s2 = wsDataModel.GetGcExpression(row3, col2);
                                        if (s1 != null)
                                        {
                                            empty1 = true;
                                            wsDataModel.SetExpression(row3, col2, s1, false);
                                        }
                                        if (s2 != null)
                                        {
                                            empty2 = true;
                                            wsDataModel.SetExpression(row1, col2, s2, false);
                                        }
                                    }
                                    else if (isExpressionSupport)
                                    {
                                        value1 = expressionSupport.GetExpression(row1, col2);
                                        FarPoint.CalcEngine.Expression expression = expressionSupport.GetExpression(row3, col2);
                                        if (value1 != null)
                                        {
                                            empty1 = true;
                                            expressionSupport.SetExpression(row3, col2, (FarPoint.CalcEngine.Expression)value1);
                                        }
                                        if (expression != null)
                                        {
                                            empty2 = true;
                                            expressionSupport.SetExpression(row1, col2, expression);
                                        }
                                    }
                                    if (!empty2)
                                        dataModel.SetValue(row1, col2, value3);
                                    if (!empty1)
                                        dataModel.SetValue(row3, col2, value2);
                                    // Tags are swapped by plain three-way exchange through value1.
                                    value1 = dataModel.GetTag(row1, col2);
                                    dataModel.SetTag(row1, col2, dataModel.GetTag(row3, col2));
                                    dataModel.SetTag(row3, col2, value1);

                                    if (isWorksheetData)
                                    {
                                        // Per-cell worksheet style swap runs only when the
                                        // row-level swap above did not.
                                        if (!notVisible) wsStyleModel.Swap(row1, col2, row3, col2, 1, 1);
                                    }
                                    else
                                    {
                                        value1 = styleModel.GetDirectInfo(row1, col2, null);
                                        styleModel.SetDirectInfo(row1, col2, styleModel.GetDirectInfo(row3, col2, null));
                                        styleModel.SetDirectInfo(row3, col2, (StyleInfo)value1);
                                    }
                                    // Notes move in model coordinates, while their sticky-note
                                    // style info moves in view coordinates, so both follow the
                                    // same cell.
                                    value1 = dataModel.GetNote(row1, col2);
                                    temp = GetStickyNoteStyleInfo(row2, col1);
                                    dataModel.SetNote(row1, col2, dataModel.GetNote(row3, col2));
                                    SetStickyNoteStyleInfo(row2, col1, GetStickyNoteStyleInfo(index, col1));
                                    dataModel.SetNote(row3, col2, (string)value1);
                                    SetStickyNoteStyleInfo(index, col1, temp);
                                    // Error text is swapped only when the model supports it, with
                                    // no event raised since its handlers are detached.
                                    if (errorSupport != null)
                                    {
                                        string errText = errorSupport.GetCellErrorText(row1, col2);
                                        errorSupport.SetCellErrorText(row1, col2, errorSupport.GetCellErrorText(row3, col2));
                                        errorSupport.SetCellErrorText(row3, col2, errText);
                                    }
                                }

                                // For a bound data source, EndEdit is called on both underlying
                                // data rows after each row swap, provided their indexes lie inside
                                // the DataView.
                                if (DataSource != null && DataModel is IDataSourceSupport)
                                {
                                    IDataSourceSupport dataSourceSupport = null;
                                    dataSourceSupport = (IDataSourceSupport)DataModel;
                                    DataView view = dataSourceSupport.GetDataView(false);
                                    if (view != null)
                                    {
                                        int nData1 = dataSourceSupport.GetDataRowFromModelRow(row1);
                                        int nData2 = dataSourceSupport.GetDataRowFromModelRow(row3);
                                        DataRowView drv = null;
                                        if (nData1 >= 0 && nData1 < view.Count)
                                        {
                                            bool first = true;
                                            try
                                            {
                                                drv = view[nData1];
                                                drv.EndEdit();
                                                first = false;
                                                if (nData2 >= 0 && nData2 < view.Count)
                                                {
                                                    drv = view[nData2];
                                                    drv.EndEdit();
                                                }
                                            }
                                            catch
                                            {
                                                // If the first EndEdit failed, the second is still
                                                // attempted and its errors ignored. The handlers are
                                                // reattached and null returned, without the range
                                                // notification or Sorted events.
                                                if (first)
                                                {
                                                    try
                                                    {
                                                        drv = view[nData2];
                                                        drv.EndEdit();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                foreach (SpreadView sheetView in spreadViews)
                                                    sheetView.UpdateFormulaTextBox(false);
                                                if (dataModel is BaseSheetDataModel)
                                                    ((BaseSheetDataModel)dataModel).AddChangedHandler(new SheetDataModelEventHandler(OnDataModelChanged));
                                                else
                                                    dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
                                                styleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
                                                if (errorSupport != null)
                                                {
                                                    errorSupport.CellErrorTextChanged += new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                                                    errorSupport.RowErrorTextChanged += new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
                                                }

                                                return null;
                                            }
                                        }
                                    }
                                }
                               
                            }
                            // Advances to the next view row to fill, downwards or upwards
                            // depending on step.
                            row2 += step;
                        }
                    }
                    else
                    {


                        // Column sort: each view column col1 is paired with the view column
                        // orderOut assigns to it, and the two model columns are exchanged over
                        // every row of the range.
                        for (col1 = column; col1 < column + columnCount; col1++)
                        {
                            int index = GetNextViewIndex(orderOut, column, col1, columnCount, false);
                            if (col1 != index)
                            {
                                col2 = GetModelColumnFromViewColumn(col1);
                                mcol2 = GetModelColumnFromViewColumn(index);

                                // With visibleOnly (row -1 was passed), the column-level style at
                                // row -1 is swapped as a whole.
                                if (visibleOnly)
                                {
                                    if (isWorksheetData) wsStyleModel.Swap(-1, col2, -1, mcol2, 1, 1);
                                    else
                                    {
                                        value1 = styleModel.GetDirectInfo(-1, col2, null);
                                        styleModel.SetDirectInfo(-1, col2, styleModel.GetDirectInfo(-1, mcol2, null));
                                        styleModel.SetDirectInfo(-1, mcol2, (StyleInfo)value1);
                                    }
                                }

                                for (row1 = row; row1 < row + rowCount; row1++)
                                {
                                    mrow1 = GetModelRowFromViewRow(row1);
                                    value2 = dataModel.GetValue(mrow1, col2);
                                    value3 = dataModel.GetValue(mrow1, mcol2);
                                    // Parse formats are swapped for non-worksheet data, or for
                                    // worksheet data only when visibleOnly is set.
                                    if (styleModel is IParseFormatSupport && (!isWorksheetData || visibleOnly))
                                    {
                                        IParseFormatSupport temp1 = (IParseFormatSupport)styleModel;
                                        provider1 = null;
                                        provider2 = null;
                                        format1 = null;
                                        format2 = null;
                                        temp1.GetParseFormat(mrow1, col2, ref format1, ref provider1);
                                        temp1.GetParseFormat(mrow1, mcol2, ref format2, ref provider2);
                                        temp1.SetParseFormat(mrow1, col2, format2, provider2);
                                        temp1.SetParseFormat(mrow1, mcol2, format1, provider1);

                                    }
                                    // Same expression-before-value rule as in the row branch,
                                    // applied to model columns col2 and mcol2 within one model
                                    // row.
                                    empty1 = false;
                                    empty2 = false;
                                    if (isWorksheetData)
                                    {
                                        s1 = wsDataModel.GetGcExpression(mrow1, col2);
                                        s2 = wsDataModel.GetGcExpression(mrow1, mcol2);
                                        if (s1 != null)
                                        {
                                            empty1 = true;
                                            wsDataModel.SetExpression(mrow1, mcol2, s1, false);
                                        }
                                        if (s2 != null)
                                        {
                                            empty2 = true;
                                            wsDataModel.SetExpression(mrow1, col2, s2, false);
                                        }
                                    }
                                    else if (isExpressionSupport)
                                    {
                                        value1 = expressionSupport.GetExpression(mrow1, col2);
                                        FarPoint.CalcEngine.Expression expression = expressionSupport.GetExpression(mrow1, mcol2);
                                        if (value1 != null)
                                        {
                                            empty1 = true;
                                            expressionSupport.SetExpression(mrow1, mcol2, (FarPoint.CalcEngine.Expression)value1);
                                        }
                                        if (expression != null)
                                        {
                                            empty2 = true;
                                            expressionSupport.SetExpression(mrow1, col2, expression);
                                        }
                                    }
                                    if (!empty2)
                                        dataModel.SetValue(mrow1, col2, value3);
                                    if (!empty1)
                                        dataModel.SetValue(mrow1, mcol2, value2);
                                    value1 = dataModel.GetTag(mrow1, col2);
                                    dataModel.SetTag(mrow1, col2, dataModel.GetTag(mrow1, mcol2));
                                    dataModel.SetTag(mrow1, mcol2, value1);

                                    if (isWorksheetData)
                                    {
                                        // The per-cell worksheet style swap is skipped when the
                                        // column-level swap above already ran.
                                        if (!visibleOnly) wsStyleModel.Swap(mrow1, col2, mrow1, mcol2, 1, 1);
                                    }
                                    else
                                    {
                                        value1 = styleModel.GetDirectInfo(mrow1, col2, null);
                                        styleModel.SetDirectInfo(mrow1, col2, styleModel.GetDirectInfo(mrow1, mcol2, null));
                                        styleModel.SetDirectInfo(mrow1, mcol2, (StyleInfo)value1);
                                    }
                                    value1 = dataModel.GetNote(mrow1, col2);
                                    // Sticky-note style info is keyed by view row row1 and view
                                    // columns col1/index, unlike the notes, which use model
                                    // coordinates.
                                    temp = GetStickyNoteStyleInfo(row1, col1);
                                    dataModel.SetNote(mrow1, col2, dataModel.GetNote(mrow1, mcol2));
                                    SetStickyNoteStyleInfo(row1, col1, GetStickyNoteStyleInfo(row1, index));
                                    dataModel.SetNote(mrow1, mcol2, (string)value1);
                                    SetStickyNoteStyleInfo(row1, index, temp);
                                    if (errorSupport != null)
                                    {
                                        string errText = errorSupport.GetCellErrorText(mrow1, col2);
                                        errorSupport.SetCellErrorText(mrow1, col2, errorSupport.GetCellErrorText(mrow1, mcol2));
                                        errorSupport.SetCellErrorText(mrow1, mcol2, errText);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Restores the auto-calculation state saved before the swaps, whatever path
                    // left the try block.
                    if (dsDataModel != null)
                        dsDataModel.AutoCalculation = oldAutoCalc;
                }

                // BaseSheetDataModel registers its handler through AddChangedHandler; other models
                // use the Changed event directly.
                if (dataModel is BaseSheetDataModel)
                    ((BaseSheetDataModel)dataModel).AddChangedHandler(new SheetDataModelEventHandler(OnDataModelChanged));
                else
                    dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);

                if (errorSupport != null)
                {
                    errorSupport.CellErrorTextChanged += new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                    errorSupport.RowErrorTextChanged += new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
                }
                styleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);

                // One notification covers the whole range in place of the per-cell changes
                // suppressed above.
                NotifyCellRangeChanged(row, column, rowCount, columnCount);

                // Only owners collected during the Sorting phase get Sorted, so none are raised
                // when bMirror is false or sortInfo is null.
                if (bMirror && (sortInfo != null))
                {
                    // Raise the sorted event on each owning control.
                    foreach (RalraNo sheet in sheetViews)
                        sheet.RaiseSorted(this, row, column, rowCount, columnCount, sortInfo, SortingMode.RangeSorting, visible);
                }
                // The order actually applied, including any frozen-row or trailing padding.
                return orderOut;
            }
            // Reached only when no order exists, so this returns null.
            return order;
        }
    }
}
