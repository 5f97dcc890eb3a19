/*
 * Reorders the rows or columns of a sheet and keeps the cells' contents, styles, notes, error text
 * and validators with the moved cells. The public SortRows and SortColumns overloads fill in
 * defaults and lead to SortRowsCore or the range SortColumns method. Those build a Sort over the
 * range, apply it to get a new order, and store that order in the view-to-model and model-to-view
 * index maps instead of moving cell data. ApplyPermutationToRange instead moves the cell data
 * itself, swapping pairs of rows or columns until an order array is in place. Both paths raise
 * Sorting and Sorted once per distinct owner of the attached views. Design-time DefaultGroupFooter
 * and Cells properties follow.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>The SheetView class represents a worksheet in the Spread control.</summary>
    public partial class SheetView
    {
        /// <summary>
        /// Moves the cell data of a view range so it takes the order given in order, by a series of
        /// pairwise swaps. Change handlers are detached during the swaps and attached again
        /// afterwards, so listeners get one NotifyCellRangeChanged for the whole range instead of
        /// one event per swap. A null order does nothing and raises nothing.
        /// </summary>
        internal void ApplyPermutationToRange(int[] order, int row, int column, int rowCount, int columnCount, bool byRows, bool reverse, bool raiseSorted, SortInfo[] sortInfo)
        {
            if (order == null)
                return;

            // The walk below reads from this copy of order and never writes to it.
            int[] pending = global::ArrayHelperUtils.Clone<int>(order, 0, order.Length);
            bool wholeColumns = false;
            bool wholeRows = false;
            // A row of -1 means the range starts at row 0 and covers whole columns, so
            // column-level styles are swapped too (in the column branch).
            if (row == -1)
            {
                row = 0;
                wholeColumns = true;
            }
            // A rowCount of -1 covers the populated rows when the model reports them through
            // INonEmptyCells, otherwise every model row; columnCount below works the same way.
            if (rowCount == -1)
            {
                Model.INonEmptyCells nonEmpty = dataModel as Model.INonEmptyCells;
                rowCount = nonEmpty != null ? nonEmpty.NonEmptyRowCount : dataModel.RowCount;
            }
            // A column of -1 means whole rows, so row-level styles are swapped as well in the row
            // branch.
            if (column == -1)
            {
                column = 0;
                wholeRows = true;
            }
            if (columnCount == -1)
            {
                Model.INonEmptyCells nonEmpty = dataModel as Model.INonEmptyCells;
                columnCount = nonEmpty != null ? nonEmpty.NonEmptyColumnCount : dataModel.ColumnCount;
            }

            // Detached before any swap; each one is attached again either in the data-source
            // failure path or after the finally block.
            dataModel.Changed -= OnDataModelChanged;
            Model.IErrorTextSupport errorText = dataModel as Model.IErrorTextSupport;
            if (errorText != null)
            {
                errorText.CellErrorTextChanged -= OnCellErrorTextChanged;
                errorText.RowErrorTextChanged -= OnRowErrorTextChanged;
            }
            styleModel.Changed -= OnStyleModelChanged;

            // A data model that is not a DefaultSheetDataModel gives null here, and automatic
            // calculation is then left as it is.
            Model.DefaultSheetDataModel defaultModel = dataModel as Model.DefaultSheetDataModel;
            // Automatic calculation is only switched off for a DefaultSheetDataModel that is not a
            // WorksheetDataModel; the finally block puts the saved value back even if a swap
            // throws or the method returns early.
            bool switchCalculation = defaultModel != null && !(defaultModel is Model.WorksheetDataModel);
            bool savedAutoCalculation = switchCalculation ? defaultModel.AutoCalculation : false;
            bool isWorksheetModel = dataModel is Model.WorksheetDataModel;
            Model.IExpressionSupport expressions = dataModel as Model.IExpressionSupport;
            bool isWorksheetStyle = styleModel is Model.WorksheetStyleModel;
            bool hasExpressions = expressions != null;
            // Validators are only swapped when the validation grid exists and holds at least one
            // data row or column.
            bool hasValidations = ValidationsInternal != null && ValidationsInternal.validationGrid != null
                && (ValidationsInternal.validationGrid.DataColumns > 0 || ValidationsInternal.validationGrid.DataRows > 0);
            SparseMatrix validations = hasValidations ? ValidationsInternal.validationGrid : null;

            try
            {
                // Turning calculation off keeps each single SetValue or SetExpression from
                // triggering a recalculation midway through a swap.
                if (switchCalculation)
                    defaultModel.AutoCalculation = false;

                if (byRows)
                {
                    // With reverse set the loop walks view rows from the last one in the range
                    // back to row, one step at a time.
                    int step = reverse ? -1 : 1;
                    int viewRow = reverse ? row + rowCount - 1 : row;
                    for (int n = 0; n < rowCount; n++, viewRow += step)
                    {
                        // GetNextViewIndex gives the view row whose content belongs at viewRow
                        // now; when it is viewRow itself the content is already in place and
                        // nothing is swapped.
                        int targetRow = GetNextViewIndex(pending, row, viewRow, rowCount, true);
                        if (viewRow == targetRow)
                            continue;

                        // The swap works on model rows, so sorted or moved view rows reach the
                        // right storage.
                        int firstRow = GetModelRowFromViewRow(viewRow);
                        int secondRow = GetModelRowFromViewRow(targetRow);
                        // Row-level style is only swapped when the range spans whole rows (column
                        // was -1).
                        if (wholeRows)
                        {
                            StyleInfo rowStyle = styleModel.GetDirectInfo(firstRow, -1, null);
                            styleModel.SetDirectInfo(firstRow, -1, styleModel.GetDirectInfo(secondRow, -1, null));
                            styleModel.SetDirectInfo(secondRow, -1, rowStyle);
                        }

                        for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                        {
                            int modelColumn = GetModelColumnFromViewColumn(viewColumn);
                            bool firstMoved = false;
                            bool secondMoved = false;
                            object firstValue = null;
                            object secondValue = null;
                            // For a WorksheetDataModel both flags start true, so the SetValue
                            // calls below are skipped and no value is exchanged for this cell;
                            // tags, notes and the rest still are.
                            if (isWorksheetModel)
                            {
                                firstMoved = secondMoved = true;
                            }
                            else
                            {
                                firstValue = dataModel.GetValue(firstRow, modelColumn);
                                secondValue = dataModel.GetValue(secondRow, modelColumn);
                                // A cell with a formula moves its expression to the other row and
                                // marks itself moved, so its plain value is not written over the
                                // moved formula by SetValue.
                                if (hasExpressions)
                                {
                                    FarPoint.CalcEngine.Expression firstExpression = expressions.GetExpression(firstRow, modelColumn);
                                    FarPoint.CalcEngine.Expression secondExpression = expressions.GetExpression(secondRow, modelColumn);
                                    if (firstExpression != null)
                                    {
                                        firstMoved = true;
                                        expressions.SetExpression(secondRow, modelColumn, firstExpression);
                                    }
                                    if (secondExpression != null)
                                    {
                                        secondMoved = true;
                                        expressions.SetExpression(firstRow, modelColumn, secondExpression);
                                    }
                                }
                            }
                            // Each side only receives the other's plain value when the other side
                            // did not carry a formula across.
                            if (!secondMoved)
                                dataModel.SetValue(firstRow, modelColumn, secondValue);
                            if (!firstMoved)
                                dataModel.SetValue(secondRow, modelColumn, firstValue);

                            // Tags are swapped with a temporary because the first value would be
                            // lost once overwritten.
                            object tag = dataModel.GetTag(firstRow, modelColumn);
                            dataModel.SetTag(firstRow, modelColumn, dataModel.GetTag(secondRow, modelColumn));
                            dataModel.SetTag(secondRow, modelColumn, tag);

                            // Cell-level styles are skipped when the style model is a
                            // WorksheetStyleModel.
                            if (!isWorksheetStyle)
                            {
                                StyleInfo cellStyle = styleModel.GetDirectInfo(firstRow, modelColumn, null);
                                styleModel.SetDirectInfo(firstRow, modelColumn, styleModel.GetDirectInfo(secondRow, modelColumn, null));
                                styleModel.SetDirectInfo(secondRow, modelColumn, cellStyle);
                            }

                            // Notes are swapped by model cell, while sticky-note styles are read
                            // and written by view cell (viewRow and targetRow), so both follow the
                            // moved content.
                            string note = dataModel.GetNote(firstRow, modelColumn);
                            DrawingSpace.StickyNoteStyleInfo noteStyle = GetStickyNoteStyleInfo(viewRow, viewColumn);
                            dataModel.SetNote(firstRow, modelColumn, dataModel.GetNote(secondRow, modelColumn));
                            SetStickyNoteStyleInfo(viewRow, viewColumn, GetStickyNoteStyleInfo(targetRow, viewColumn));
                            dataModel.SetNote(secondRow, modelColumn, note);
                            SetStickyNoteStyleInfo(targetRow, viewColumn, noteStyle);

                            // Error text is only swapped when the data model supports
                            // IErrorTextSupport.
                            if (errorText != null)
                            {
                                string error = errorText.GetCellErrorText(firstRow, modelColumn);
                                errorText.SetCellErrorText(firstRow, modelColumn, errorText.GetCellErrorText(secondRow, modelColumn));
                                errorText.SetCellErrorText(secondRow, modelColumn, error);
                            }

                            // Validators are held in a SparseMatrix indexed by model cells and
                            // swapped like tags.
                            if (hasValidations)
                            {
                                object validator = validations[firstRow, modelColumn];
                                validations[firstRow, modelColumn] = validations[secondRow, modelColumn];
                                validations[secondRow, modelColumn] = validator;
                            }
                        }

                        // When the sheet is bound, each swapped row's DataRowView is ended so the
                        // edit is committed to the data source; rows whose data index falls
                        // outside the view are skipped.
                        if (DataSource != null && DataModel is Model.IDataSourceSupport)
                        {
                            Model.IDataSourceSupport source = (Model.IDataSourceSupport)DataModel;
                            DataView view = source.GetDataView(false);
                            if (view != null)
                            {
                                int firstDataRow = source.GetDataRowFromModelRow(firstRow);
                                int secondDataRow = source.GetDataRowFromModelRow(secondRow);
                                // failedOnFirst tells whether the first EndEdit threw, in which
                                // case EndEdit is still tried on the second row and any error from
                                // it is ignored.
                                if (firstDataRow >= 0 && firstDataRow < view.Count)
                                {
                                    bool failedOnFirst = true;
                                    try
                                    {
                                        view[firstDataRow].EndEdit();
                                        failedOnFirst = false;
                                        if (secondDataRow >= 0 && secondDataRow < view.Count)
                                            view[secondDataRow].EndEdit();
                                    }
                                    catch
                                    {
                                        if (failedOnFirst)
                                        {
                                            try
                                            {
                                                view[secondDataRow].EndEdit();
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        // On a failed commit the formula text boxes of the views
                                        // are refreshed before the method leaves.
                                        foreach (SpreadView spreadView in spreadViews)
                                            spreadView.UpdateFormulaTextBox(false);

                                        // A BaseSheetDataModel attaches its Changed handler
                                        // through AddChangedHandler, so that path is used instead
                                        // of the event.
                                        if (dataModel is Model.BaseSheetDataModel)
                                            ((Model.BaseSheetDataModel)dataModel).AddChangedHandler(OnDataModelChanged);
                                        else
                                            dataModel.Changed += OnDataModelChanged;
                                        styleModel.Changed += OnStyleModelChanged;
                                        if (errorText != null)
                                        {
                                            errorText.CellErrorTextChanged += OnCellErrorTextChanged;
                                            errorText.RowErrorTextChanged += OnRowErrorTextChanged;
                                        }
                                        // This return leaves the remaining rows unswapped, raises
                                        // neither NotifyCellRangeChanged nor Sorted, and still
                                        // runs the finally block that restores automatic
                                        // calculation.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The column branch always walks forward; reverse is only honoured for rows.
                    for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                    {
                        int targetColumn = GetNextViewIndex(pending, column, viewColumn, columnCount, false);
                        if (viewColumn == targetColumn)
                            continue;

                        int firstColumn = GetModelColumnFromViewColumn(viewColumn);
                        int secondColumn = GetModelColumnFromViewColumn(targetColumn);
                        // Column-level style is swapped only for whole-column ranges (row was -1)
                        // and not for a WorksheetStyleModel.
                        if (wholeColumns && !isWorksheetStyle)
                        {
                            StyleInfo columnStyle = styleModel.GetDirectInfo(-1, firstColumn, null);
                            styleModel.SetDirectInfo(-1, firstColumn, styleModel.GetDirectInfo(-1, secondColumn, null));
                            styleModel.SetDirectInfo(-1, secondColumn, columnStyle);
                        }

                        // Each model row in the range exchanges the cells at the two model
                        // columns, with the same formula, value, tag, style, note, error and
                        // validator rules as the row branch.
                        for (int viewRow = row; viewRow < row + rowCount; viewRow++)
                        {
                            int modelRow = GetModelRowFromViewRow(viewRow);
                            object firstValue = dataModel.GetValue(modelRow, firstColumn);
                            object secondValue = dataModel.GetValue(modelRow, secondColumn);
                            bool firstMoved = false;
                            bool secondMoved = false;
                            // As in the row branch, a WorksheetDataModel skips the plain value
                            // writes, and a formula on either side moves as an expression instead
                            // of a value.
                            if (isWorksheetModel)
                            {
                                firstMoved = true;
                                secondMoved = true;
                            }
                            else if (hasExpressions)
                            {
                                FarPoint.CalcEngine.Expression firstExpression = expressions.GetExpression(modelRow, firstColumn);
                                FarPoint.CalcEngine.Expression secondExpression = expressions.GetExpression(modelRow, secondColumn);
                                if (firstExpression != null)
                                {
                                    firstMoved = true;
                                    expressions.SetExpression(modelRow, secondColumn, firstExpression);
                                }
                                if (secondExpression != null)
                                {
                                    secondMoved = true;
                                    expressions.SetExpression(modelRow, firstColumn, secondExpression);
                                }
                            }
                            if (!secondMoved)
                                dataModel.SetValue(modelRow, firstColumn, secondValue);
                            if (!firstMoved)
                                dataModel.SetValue(modelRow, secondColumn, firstValue);

                            object tag = dataModel.GetTag(modelRow, firstColumn);
                            dataModel.SetTag(modelRow, firstColumn, dataModel.GetTag(modelRow, secondColumn));
                            dataModel.SetTag(modelRow, secondColumn, tag);

                            if (!isWorksheetStyle)
                            {
                                StyleInfo cellStyle = styleModel.GetDirectInfo(modelRow, firstColumn, null);
                                styleModel.SetDirectInfo(modelRow, firstColumn, styleModel.GetDirectInfo(modelRow, secondColumn, null));
                                styleModel.SetDirectInfo(modelRow, secondColumn, cellStyle);
                            }

                            string note = dataModel.GetNote(modelRow, firstColumn);
                            DrawingSpace.StickyNoteStyleInfo noteStyle = GetStickyNoteStyleInfo(viewRow, viewColumn);
                            dataModel.SetNote(modelRow, firstColumn, dataModel.GetNote(modelRow, secondColumn));
                            SetStickyNoteStyleInfo(viewRow, viewColumn, GetStickyNoteStyleInfo(viewRow, targetColumn));
                            dataModel.SetNote(modelRow, secondColumn, note);
                            SetStickyNoteStyleInfo(viewRow, targetColumn, noteStyle);

                            if (errorText != null)
                            {
                                string error = errorText.GetCellErrorText(modelRow, firstColumn);
                                errorText.SetCellErrorText(modelRow, firstColumn, errorText.GetCellErrorText(modelRow, secondColumn));
                                errorText.SetCellErrorText(modelRow, secondColumn, error);
                            }

                            if (hasValidations)
                            {
                                object validator = validations[modelRow, firstColumn];
                                validations[modelRow, firstColumn] = validations[modelRow, secondColumn];
                                validations[modelRow, secondColumn] = validator;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on a normal finish, on an exception, and on the early return after a failed
                // data-source commit.
                if (switchCalculation)
                    defaultModel.AutoCalculation = savedAutoCalculation;
            }

            // Handlers come back after all swaps, so listeners did not see the intermediate
            // states.
            if (dataModel is Model.BaseSheetDataModel)
                ((Model.BaseSheetDataModel)dataModel).AddChangedHandler(OnDataModelChanged);
            else
                dataModel.Changed += OnDataModelChanged;
            if (errorText != null)
            {
                errorText.CellErrorTextChanged += OnCellErrorTextChanged;
                errorText.RowErrorTextChanged += OnRowErrorTextChanged;
            }
            styleModel.Changed += OnStyleModelChanged;

            // Uses the normalized row and column, so a -1 start is reported as 0.
            NotifyCellRangeChanged(row, column, rowCount, columnCount);

            // Sorted is raised once per distinct RalraNo owner, even when several views share the
            // same owner.
            if (raiseSorted && sortInfo != null)
            {
                ArrayList owners = new ArrayList();
                foreach (SpreadView view in spreadViews)
                {
                    if (view.Owner != null && !owners.Contains(view.Owner))
                        owners.Add(view.Owner);
                }
                foreach (RalraNo spread in owners)
                    spread.RaiseSorted(this, row, column, rowCount, columnCount, sortInfo, SortingMode.RangeSorting, byRows);
            }
        }

        /// <summary>
        /// Returns true as soon as any view cell in the range maps to a model cell for which
        /// SpanModel.Find returns a span; a range with no rows or columns returns false.
        /// </summary>
        private bool HasSpanInRange(int row, int column, int rowCount, int columnCount)
        {
            for (int viewRow = row; viewRow < row + rowCount; viewRow++)
            {
                int modelRow = GetModelRowFromViewRow(viewRow);
                for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                {
                    int modelColumn = GetModelColumnFromViewColumn(viewColumn);
                    if (SpanModel.Find(modelRow, modelColumn) != null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds where the content wanted at index is now, given that earlier positions have
        /// already been swapped. Each order entry is a model index, mapped back to a view index. If
        /// that view index is before index, its content has already been swapped away, so the chain
        /// is followed through order until it reaches index or later. Example with start 0,
        /// identity mapping and order [2,0,1]: index 0 gives 2, so rows 0 and 2 swap; index 1 gives
        /// 0, which is before 1, so order[0] = 2 is followed and rows 1 and 2 swap, leaving
        /// original rows 2, 0, 1.
        /// </summary>
        private int GetNextViewIndex(int[] order, int start, int index, int count, bool rows)
        {
            int offset = index - start;
            // Positions past the end of order map to themselves, so they stay unswapped unless a
            // chain leads elsewhere.
            int modelIndex = offset >= order.Length ? index : order[offset];
            if (rows)
            {
                int viewRow = GetViewRowFromModelRow(modelIndex);
                while (viewRow < index)
                    viewRow = GetViewRowFromModelRow(order[viewRow - start]);
                return viewRow;
            }
            int viewColumn = GetViewColumnFromModelColumn(modelIndex);
            while (viewColumn < index)
                viewColumn = GetViewColumnFromModelColumn(order[viewColumn - start]);
            return viewColumn;
        }

        /// <summary>
        /// Sorts rows by one key column with the default comparer, sorting frozen and trailing
        /// frozen rows too.
        /// </summary>
        public bool SortRows(int keyColumn, bool ascending, bool showIndicator)
        {
            return SortRows(keyColumn, ascending, showIndicator, (IComparer)null);
        }

        public bool SortRows(int keyColumn, bool ascending, bool showIndicator, IComparer comparer)
        {
            return SortRows(keyColumn, ascending, showIndicator, comparer, true, true);
        }

        /// <summary>
        /// This overload raises Sorting and Sorted but passes refresh as false.
        /// </summary>
        public bool SortRows(int keyColumn, bool ascending, bool showIndicator, IComparer comparer, bool sortFrozenRows, bool sortTrailingFrozenRows)
        {
            return SortRowsInternal(keyColumn, ascending, showIndicator, comparer, sortFrozenRows, sortTrailingFrozenRows, true, false);
        }

        /// <summary>
        /// Sorts rows from 0 by one key column and sets the key column's sort indicator when
        /// showIndicator is set: Ascending or Descending on success, None when the sort did not
        /// happen.
        /// </summary>
        internal bool SortRowsInternal(int keyColumn, bool ascending, bool showIndicator, IComparer comparer, bool sortFrozenRows, bool sortTrailingFrozenRows, bool raiseEvents, bool refresh = true)
        {
            SortInfo[] sortInfo = new SortInfo[] { new SortInfo(keyColumn, ascending, comparer) };
            // The range starts at the populated row count.
            int rowCount = CountNonEmptyRows();
            // When rows already have a custom order, the range grows so it reaches the furthest
            // view row reported by FindViewRow for the populated indexes. Example: 5 populated
            // rows where index 2 reports view row 8 give a range of 9 rows.
            if (RowViewIndexes != null)
            {
                int populated = RowViewIndexes.PopulatedEnd;
                if (populated > 0)
                {
                    int lastRow = rowCount - 1;
                    for (int i = 0; i < rowCount && i < populated; i++)
                        lastRow = Math.Max(lastRow, FindViewRow(i, false));
                    rowCount = lastRow + 1;
                }
            }

            // Any refusal in SortRowsCore (tables, outlines, filter, bad range, editing that
            // cannot stop, a cancelled Sorting event or no sort conditions) gives false here.
            bool sorted = SortRowsRange(0, rowCount, sortInfo, sortFrozenRows, sortTrailingFrozenRows, raiseEvents, refresh);
            if (sorted && showIndicator)
            {
                if (sortInfo[0].Ascending)
                    SetColumnSortIndicator(sortInfo[0].Index, Model.SortIndicator.Ascending);
                else
                    SetColumnSortIndicator(sortInfo[0].Index, Model.SortIndicator.Descending);
            }
            else if (showIndicator)
            {
                SetColumnSortIndicator(sortInfo[0].Index, Model.SortIndicator.None);
            }
            return sorted;
        }

        /// <summary>
        /// Sorts every row through the public range overload, so events are raised and frozen rows
        /// are sorted.
        /// </summary>
        internal bool SortAllRows(SortInfo[] sortInfo)
        {
            return SortRows(0, RowCount, sortInfo);
        }

        public bool SortRows(int row, int rowCount, SortInfo[] sortInfo)
        {
            return SortRowsRange(row, rowCount, sortInfo, true, true, true, true);
        }

        /// <summary>
        /// Range sort that keeps no snapshot of the previous order and discards the out value.
        /// </summary>
        internal bool SortRowsRange(int row, int rowCount, SortInfo[] sortInfo, bool sortFrozenRows, bool sortTrailingFrozenRows, bool raiseEvents, bool refresh = true)
        {
            int[] oldIndexes;
            return SortRowsCore(row, rowCount, sortInfo, false, false, null, out oldIndexes, sortFrozenRows, sortTrailingFrozenRows, raiseEvents, null, null, refresh);
        }

        /// <summary>
        /// With notify false the row order maps are always cleared. With notify true they are only
        /// cleared when a custom order exists, and then a rowIndexes property change is raised.
        /// </summary>
        internal void ResetRowOrder(bool notify = false)
        {
            // hadCustomOrder is taken before the flag is reset, so the notification still sees the
            // earlier state.
            if (!notify || hasCustomRowOrder)
            {
                bool hadCustomOrder = hasCustomRowOrder;
                RowIndexes.Clear();
                RowViewIndexes.Clear();
                hasCustomRowOrder = false;
                if (notify && hadCustomOrder)
                    FirePropertyChanged("rowIndexes");
            }
        }

        /// <summary>
        /// Shared engine for row sorting and for restoring a saved order. A new order is applied,
        /// or indexes are written back when restore is set, into RowIndexes (view to model) and
        /// RowViewIndexes (model to view); cell data is never moved. With keepOldIndexes,
        /// oldIndexes gets the previous view-to-model order of the range, but only when not
        /// restoring. Returns true when an order was written.
        /// </summary>
        internal bool SortRowsCore(int row, int count, SortInfo[] sortInfo, bool keepOldIndexes, bool restore, int[] indexes, out int[] oldIndexes,
            bool sortFrozenRows, bool sortTrailingFrozenRows, bool raiseEvents, GrapeCity.Spreadsheet.Sort sort = null, GrapeCity.Spreadsheet.AutoFilter autoFilter = null, bool refresh = true)
        {
            oldIndexes = null;
            // Sorting is refused while the sheet has any table or any outline crossing its rows.
            if (TableModel.Count > 0 || worksheet.Layout.IntersectsWithOutlines(0, RowCount - 1, true))
                return false;
            GrapeCity.Spreadsheet.AutoFilter sheetFilter = ((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter;
            // An active sheet autofilter with a set range also blocks the sort.
            if (sheetFilter != null && sheetFilter.Range.Row != -1)
                return false;

            int modelRowCount = dataModel.RowCount;
            int[] newOrder = null;
            int frozenRowCount = FrozenRowCount;

            // Snapshot taken only when a custom order exists; unset entries record their own
            // index, so the snapshot is a complete mapping. A row of -1 snapshots every model row.
            if (keepOldIndexes && RowIndexes.PopulatedEnd > 0)
            {
                int first = row == -1 ? 0 : row;
                int end = row == -1 ? modelRowCount : row + count;
                oldIndexes = new int[end - first];
                for (int i = first; i < end; i++)
                {
                    object index = RowIndexes[i];
                    oldIndexes[i - first] = index == null ? i : (int)index;
                }
            }

            // The call with row, count and sortInfo all null or -1 means: reset to the natural
            // order.
            if (row == -1 && count == -1 && sortInfo == null)
            {
                ResetRowOrder(false);
                return true;
            }

            if (!restore)
            {
                // Outside restore mode the range must lie fully inside the model and there must be
                // at least one sort condition.
                if (row < 0 || row >= modelRowCount || count <= 0 || row + count > modelRowCount || sortInfo == null || sortInfo.Length == 0)
                {
                    oldIndexes = null;
                    return false;
                }
            }

            // A view that is editing and refuses to stop cancels the whole sort, so an unfinished
            // edit is not written into a moved row.
            foreach (SpreadView view in spreadViews)
            {
                if (view.EditMode && !view.StopCellEditing())
                {
                    oldIndexes = null;
                    return false;
                }
            }

            // A row of -1 in restore mode means every model row.
            bool allRows = row == -1;
            row = allRows ? 0 : row;
            count = allRows ? modelRowCount : count;

            ArrayList owners = new ArrayList();
            // Each distinct owner gets Sorting once; if any owner returns true the sort is
            // cancelled. Owners that already got Sorting are the ones that later get Sorted, and
            // only ones before the cancelling owner are ever asked.
            if (!restore && raiseEvents && sortInfo != null)
            {
                foreach (SpreadView view in spreadViews)
                {
                    if (view.Owner != null && !owners.Contains(view.Owner))
                    {
                        if (view.Owner.RaiseSorting(this, row, -1, count, -1, sortInfo, SortingMode.ViewIndex, true))
                            return false;
                        owners.Add(view.Owner);
                    }
                }
            }

            // Shape ranges are cleared before the order changes; RefreshAllShapes below rebuilds
            // them afterwards.
            DrawingContainer.ClearShapeRanges();
            bool sorted = false;
            if (!restore)
            {
                GrapeCity.Spreadsheet.Sort applied;
                // A given sort is used as is, or is copied into the autofilter's own Sort, which
                // is then applied so the filter keeps the sort state.
                if (sort != null)
                {
                    if (autoFilter != null)
                    {
                        SortApplier.CopySort(autoFilter.Sort, sort, true);
                        applied = autoFilter.Sort;
                    }
                    else
                    {
                        applied = sort;
                    }
                }
                else
                {
                    // Without a given sort, a new one is made covering rows row..row+count-1
                    // across every worksheet column, with the sortInfo conditions added.
                    applied = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.OwnerWorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.ISortOwner)worksheet);
                    applied.Range = new GrapeCity.Spreadsheet.Reference(row, 0, row + count - 1, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount - 1);
                    SortApplier.ApplySortInfos(applied, sortInfo);
                }
                // Header is set to No, so the first row of the range is sorted like the others.
                applied.Header = GrapeCity.Spreadsheet.YesNoGuess.No;
                // A Sort with no conditions is never applied, leaving newOrder null and the method
                // returning false.
                if (applied.Count != 0)
                    newOrder = (int[])applied.Apply(false, sortFrozenRows, sortTrailingFrozenRows);

                int firstRow = applied.Range.Row;
                int rangeCount = applied.Range.Row2 - firstRow + 1;
                // A range row of -1 stands for the whole sheet.
                if (firstRow == -1)
                {
                    firstRow = 0;
                    rangeCount = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount;
                }
                // Apply can return fewer entries than the range. The order is then padded: leading
                // frozen rows stay in place when they are not sorted, the sorted part follows, and
                // remaining rows keep their own positions. Example: firstRow 0, rangeCount 10, 2
                // frozen rows not sorted and 5 sorted entries give [0, 1, s0..s4, 7, 8, 9].
                if (newOrder != null && newOrder.Length < rangeCount)
                {
                    int[] fullOrder = new int[rangeCount];
                    int index = 0;
                    if (!sortFrozenRows && frozenRowCount > firstRow)
                    {
                        for (; index < frozenRowCount - firstRow; index++)
                            fullOrder[index] = index + firstRow;
                    }
                    Array.Copy(newOrder, 0, fullOrder, index, newOrder.Length);
                    index += newOrder.Length;
                    for (; index < rangeCount; index++)
                        fullOrder[index] = index + firstRow;
                    newOrder = fullOrder;
                }
            }

            // A restore always continues into the cache and formula refresh below, even when it
            // finds no order to write.
            if (restore || newOrder != null)
            {
                if (restore)
                {
                    // Given indexes are written as the view-to-model order, and each model index
                    // gets its view row in the reverse map.
                    if (indexes != null)
                    {
                        for (int i = row; i < row + count; i++)
                        {
                            RowIndexes[i] = indexes[i - row];
                            RowViewIndexes[indexes[i - row]] = i;
                        }
                        FirePropertyChanged("rowIndexes");
                        hasCustomRowOrder = true;
                    }
                    else if (RowIndexes.PopulatedEnd > 0)
                    {
                        // Without indexes, an existing custom order is cleared only for this
                        // range.
                        RowIndexes.ClearRange(row, count);
                        RowViewIndexes.ClearRange(row, count);
                        FirePropertyChanged("rowIndexes");
                        hasCustomRowOrder = true;
                    }
                    else
                    {
                        // No saved indexes and no custom order: the natural order already holds.
                        hasCustomRowOrder = false;
                    }
                }
                else
                {
                    // Both maps are updated together so view-to-model and model-to-view lookups
                    // stay inverse to each other.
                    for (int i = row; i < row + count; i++)
                    {
                        RowIndexes[i] = newOrder[i - row];
                        RowViewIndexes[newOrder[i - row]] = i;
                    }
                    FirePropertyChanged("rowIndexes");
                    hasCustomRowOrder = true;
                }

                // Cached row sizes and positions are invalidated for rows only.
                CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
                IManualRowFilterSupport manualFilter = rowFilter as IManualRowFilterSupport;
                // A manual row filter keeps its state; any other filter is evaluated again for the
                // new order.
                if (manualFilter == null || !manualFilter.IsManual)
                    InvalidateRowFilter(true, true);
                ReloadFormulas();
                DrawingContainer.RefreshAllShapes(true);
                ((GrapeCity.Spreadsheet.WorkbookSet)worksheet.OwnerWorkbookSet).CalculationEngine.NotifyVisualChanged((GrapeCity.Spreadsheet.IWorksheet)worksheet, 0, 0, int.MaxValue, int.MaxValue);
                sorted = true;
            }

            // Sorted goes only to owners collected before the sort, so a restore, or a call with
            // raiseEvents false, raises no event.
            if (sorted && raiseEvents && sortInfo != null)
            {
                foreach (RalraNo spread in owners)
                    spread.RaiseSorted(this, row, -1, count, -1, sortInfo, SortingMode.ViewIndex, true);
            }
            // A restore never reports old indexes, even when keepOldIndexes was set.
            if (restore)
                oldIndexes = null;
            return sorted;
        }

        /// <summary>
        /// Sorts columns by one key row with the default comparer.
        /// </summary>
        public bool SortColumns(int keyRow, bool ascending)
        {
            return SortColumns(keyRow, ascending, (IComparer)null);
        }

        /// <summary>
        /// The range covers columns from 0 to the populated column count.
        /// </summary>
        public bool SortColumns(int keyRow, bool ascending, IComparer comparer)
        {
            SortInfo[] sortInfo = new SortInfo[] { new SortInfo(keyRow, ascending, comparer) };
            return SortColumns(0, NonEmptyColumnCount, sortInfo);
        }

        /// <summary>
        /// Sorts the columns of a range by writing ColumnIndexes and ColumnViewIndexes; cell data
        /// is not moved. It returns false when tables or outlines block it, the range is invalid, a
        /// Sorting handler cancels, or Apply gives no order.
        /// </summary>
        public bool SortColumns(int column, int columnCount, SortInfo[] sortInfo)
        {
            // The outline check covers only the columns being sorted.
            if (TableModel.Count > 0 || worksheet.Layout.IntersectsWithOutlines(column, column + columnCount - 1, false))
                return false;

            int modelColumnCount = dataModel.ColumnCount;
            int[] newOrder = null;
            // R1C1 style is set while the column order changes, and the saved style is restored in
            // the finally block on every exit.
            Model.ReferenceStyle savedStyle = ReferenceStyle;
            try
            {
                // Formulas are reloaded once the style changes; an invalid sparkline formula error
                // is ignored here and again after the sort, and any other ArgumentException is
                // rethrown.
                ReferenceStyle = Model.ReferenceStyle.R1C1;
                try
                {
                    ReloadFormulas();
                }
                catch (ArgumentException ex)
                {
                    if (ex.Message != SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"))
                        throw;
                }

                // The all -1 and null call clears both column maps and returns true without
                // raising events.
                if (column == -1 && columnCount == -1 && sortInfo == null)
                {
                    ColumnIndexes.Clear();
                    ColumnViewIndexes.Clear();
                    hasCustomRowOrder = false;
                    return true;
                }
                // The range must lie within the model's columns and needs at least one sort
                // condition.
                if (column < 0 || column >= modelColumnCount || columnCount <= 0 || column + columnCount > modelColumnCount || sortInfo == null || sortInfo.Length == 0)
                    return false;

                // Cell and filter-bar edits are stopped before sorting; the result of
                // StopCellEditing is not checked, so an edit that does not stop does not cancel
                // the sort.
                foreach (SpreadView view in spreadViews)
                {
                    if (view.EditMode)
                        view.StopCellEditing();
                    if (view.FilterBarEditMode)
                        view.StopFilterBarEditing();
                }

                ArrayList owners = new ArrayList();
                if (sortInfo != null)
                {
                    foreach (SpreadView view in spreadViews)
                    {
                        if (view.Owner != null && !owners.Contains(view.Owner))
                        {
                            // Any owner that cancels Sorting stops the sort with no Sorted raised.
                            if (view.Owner.RaiseSorting(this, -1, column, -1, columnCount, sortInfo, SortingMode.ViewIndex, false))
                                return false;
                            owners.Add(view.Owner);
                        }
                    }
                }

                DrawingContainer.ClearShapeRanges();
                // The Sort spans every worksheet row and the given columns, sorting by column with
                // no header.
                GrapeCity.Spreadsheet.Sort sort = ((GrapeCity.Spreadsheet.Win.Factory)worksheet.OwnerWorkbookSet.Factory).GetSort((GrapeCity.Spreadsheet.ISortOwner)worksheet);
                sort.Range = new GrapeCity.Spreadsheet.Reference(0, column, ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount - 1, column + columnCount - 1);
                sort.Header = GrapeCity.Spreadsheet.YesNoGuess.No;
                sort.Orientation = GrapeCity.Spreadsheet.SortOrientation.Columns;
                SortApplier.ApplySortInfos(sort, sortInfo);
                if (sort.Count != 0)
                    newOrder = (int[])sort.Apply(false, true);

                // Columns beyond what Apply returned are filled with model indexes counting up
                // from column + sortedCount.
                if (newOrder != null)
                {
                    // Only the first min(columnCount, sortedCount) positions come from Apply's
                    // result.
                    int sortedCount = newOrder.Length;
                    int end = column + Math.Min(columnCount, sortedCount);
                    for (int i = column; i < end; i++)
                    {
                        ColumnIndexes[i] = newOrder[i - column];
                        ColumnViewIndexes[newOrder[i - column]] = i;
                    }
                    // Example: column 2, columnCount 5 and sortedCount 3 put the result at view
                    // columns 2..4, then map view columns 5 and 6 to model columns 5 and 6.
                    if (sortedCount < columnCount)
                    {
                        int modelColumn = column + sortedCount;
                        end = column + columnCount;
                        for (int i = column + sortedCount; i < end; i++)
                        {
                            ColumnIndexes[i] = modelColumn;
                            ColumnViewIndexes[modelColumn] = i;
                            modelColumn++;
                        }
                    }
                    // Sets hasCustomRowOrder, the same flag the row paths use.
                    FirePropertyChanged("columnIndexes");
                    hasCustomRowOrder = true;
                    CachedLinearRangeAxisManager.InvalidateCachesFor(false, true);
                    DrawingContainer.RefreshAllShapes(false);
                    try
                    {
                        // Formulas are reloaded again so they match the new column order while
                        // R1C1 is still in effect.
                        ReloadFormulas();
                    }
                    catch (ArgumentException ex)
                    {
                        if (ex.Message != SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidFormula"))
                            throw;
                    }
                    // Sorted is raised once for each owner that received Sorting.
                    if (sortInfo != null)
                    {
                        foreach (RalraNo spread in owners)
                            spread.RaiseSorted(this, -1, column, -1, columnCount, sortInfo, SortingMode.ViewIndex, false);
                    }
                    return true;
                }
            }
            finally
            {
                ReferenceStyle = savedStyle;
            }
            return false;
        }

        #region Design-Time Support
        /// <summary>
        /// Gets or sets the default appearance of a set of group footer cells when they are used as part of a group.
        /// </summary>
        /// <value>The default appearance of a set of group footer cells when they are used as part of a group.</value>
		/// <seealso cref="FarPoint.Win.Spread.DefaultGroupFooterCollection"/>
		[Category("Appearance")]
		[Editor(typeof(DefaultGroupEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[FpDescription("SheetView.DefaultGroupFooter")]
        public DefaultGroupFooterCollection DefaultGroupFooter
        {
            // Creates the collection on first read, sized to the sheet, named after it, and passed
            // to a GroupDataModel if the sheet uses one.
            get
            {
                if (groupFooters == null)
                {
                    groupFooters = new DefaultGroupFooterCollection(this.RowCount, this.ColumnCount);
                    Model.INameSupport name = groupFooters.Model as Model.INameSupport;
                    if (name != null)
                        name.Name = SheetName;
                    Model.GroupDataModel dataModel = this.dataModel as Model.GroupDataModel;
                    if (dataModel != null)
                        dataModel.DefaultGroupFooter = groupFooters;
                }
                return groupFooters;
            }
            // A null value is ignored and the current collection stays.
            set
            {
                if (value != null)
                {
                    // Size is checked against the target model of a GroupDataModel when there is
                    // one, otherwise against the sheet.
                    int c = this.ColumnCount;
                    int r = this.RowCount;
                    Model.GroupDataModel dataModel = this.dataModel as Model.GroupDataModel;
                    if (dataModel != null)
                    {
                        Model.ISheetDataModel model = dataModel.TargetModel;
                        c = model.ColumnCount;
                        r = model.RowCount;
                    }
                    // The collection is accepted only when its rows and columns match that size
                    // exactly.
                    if (c == value.ColumnCount && r == value.RowCount)
                    {
                        Model.INameSupport name = value.Model as Model.INameSupport;
                        if (name != null)
                            name.Name = SheetName;
                        this.groupFooters = value;
                        if (this.dataModel is Model.IGroupSupport)
                        {
                            (this.dataModel as Model.GroupDataModel).DefaultGroupFooter = value;
                        }
                        FirePropertyChanged("DefaultGroupFooter");
                    }
                    else
                    {
                        // A size mismatch throws, with a message that depends on whether the data
                        // model supports IGroupSupport.
                        if (this.dataModel is Model.IGroupSupport)
                            throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ObjectSizeAndGroupDataModelSizeMismatch"));
                        else
                            throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.ObjectSizeAndSheetViewModelSizeMismatch"));
                    }
                }
            }
        }
        /// <summary>
        /// The designer serializes the footers only once they have been created and hold at least
        /// one item.
        /// </summary>
        private bool ShouldSerializeDefaultGroupFooter()
		{
			return groupFooters != null && groupFooters.Count > 0;
		}

        /// <summary>
        /// Represents a collection of all cells in the spreadsheet.
        /// </summary>
        /// <value>The collection of all cells in the spreadsheet.</value>
        /// <remarks>Cells represents a collection of all the cells in a spreadsheet. Each individual cell is represented by a Cell object. 
		/// In the spreadsheet, a cell is defined as the intersection between a single row and a single column (the smallest unit in a spreadsheet). 
		/// It can hold text from a label or a cell reference, a number, or a value from a formula.
		/// <para>You can get the active cell or the currently selected cell in a spreadsheet.</para></remarks>
        /// <seealso cref="FarPoint.Win.Spread.Cell"/>
        /// <seealso cref="FarPoint.Win.Spread.RalraNo.ActiveCell"/>
        [Category("Appearance")]
        [Editor(typeof(FarPoint.Win.Spread.Design.CellsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [FpDescription("SheetView.Cells")]
        [Browsable(false)]
        public Cells Cells
        {
            // One Cells object is created on first read and returned on later reads.
            get
            {
                if (cellsCache == null)
                cellsCache = new Cells(this, false, false, false, false);
                return cellsCache;
            }
        }
        /// <exclude/>
        protected bool ShouldSerializeCells()
        {
            // Cells are serialized only while filterBarStyleLocked is false.
            return !filterBarStyleLocked;
        }
        #endregion // design-time support
    }
}
