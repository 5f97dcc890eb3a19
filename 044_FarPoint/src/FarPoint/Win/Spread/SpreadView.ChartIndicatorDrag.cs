/*
 * Lets the pointer move and resize the ranges a chart indicator marks on the sheet (series name,
 * category and data), for a whole chart or a single series, and records the result as an undoable
 * chart change. BeginIndicatorDrag fixes the panes and starting cell, MoveIndicator shifts ranges
 * as the pointer changes cells, and EndIndicatorDrag compares the edited ranges with those rebuilt
 * from the chart. ResizeIndicator and CommitChartEdit play the same roles for stretching a range
 * from a fixed corner. They share anchorRow6/anchorColumn6 (last cell seen),
 * anchorRow5/anchorColumn5 (fixed corner), hoveringType, chartIndicator and chartIndicatorState,
 * and repaint through InvalidateIndicatorRanges around each change.
 */
using System;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.UndoRedo;


namespace FarPoint.Win.Spread {

    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {

        /// <summary>
        /// Stretches the hovered range between the fixed corner anchorRow5/anchorColumn5 and the
        /// cell under the pointer, then reshapes the other ranges so series name, category and data
        /// stay aligned and do not overlap. A call that lands on the same cell as the previous one,
        /// or outside any cell, does nothing.
        /// </summary>
        internal void ResizeIndicator(int x, int y)
        {
            int row, column;
            // Hit-tests in the panes stored when the drag started, so the pointer is read against
            // the same pane for the whole drag.
            HitTestCell(x, y, ActiveRowPane, formulaPressColumnPane, out row, out column);
            if (row == -1 || column == -1)
                return;

            // anchorRow6/anchorColumn6 hold the last cell handled; zero deltas mean the pointer
            // has not left that cell, so nothing is redrawn.
            int rowDelta = row - anchorRow6;
            int columnDelta = column - anchorColumn6;
            if (rowDelta == 0 && columnDelta == 0)
                return;

            anchorColumn6 = column;
            anchorRow6 = row;
            // A missing state or series means the indicator covers the whole chart, a
            // ChartIndicator with one data range; otherwise it belongs to one series with a list
            // of data ranges.
            bool isChartIndicator = chartIndicatorState == null || chartIndicatorState.Series == null;
            // The Legend, Data and Title hover types pick which range is being resized: series
            // name, data or category.
            bool seriesNameChanged = hoveringType == ChartDataIndicatorHoveringType.Legend;
            bool dataChanged = hoveringType == ChartDataIndicatorHoveringType.Data;
            bool categoryChanged = hoveringType == ChartDataIndicatorHoveringType.Title;
            // Repaints the ranges at their old place before they change, so the old outlines are
            // cleared.
            InvalidateIndicatorRanges(categoryChanged, seriesNameChanged, dataChanged);

            // Normalises the rectangle whatever the drag direction: anchor (2,3) and pointer (5,1)
            // give rows 2 to 5 and columns 1 to 3.
            int firstColumn = Math.Min(anchorColumn5, column);
            int lastColumn = Math.Max(anchorColumn5, column);
            int firstRow = Math.Min(anchorRow5, row);
            int lastRow = Math.Max(anchorRow5, row);

            if (isChartIndicator)
            {
                ChartIndicator indicator = (ChartIndicator)chartIndicator;
                // The swap status decides which axis each header range keeps fixed, so each case
                // below trades the row and column roles.
                bool swapped = SpreadChartExtension.Instance.GetSwapRowColumnStatus((SpreadChart)AssociatedChartObject);
                if (seriesNameChanged)
                {
                    // Swapped: the series name keeps its rows and only its columns follow the
                    // pointer, starting no earlier than the column after the category so the two
                    // never overlap.
                    if (swapped)
                    {
                        firstRow = chartIndicator.SeriesName.Row;
                        lastRow = chartIndicator.SeriesName.Row + chartIndicator.SeriesName.RowCount - 1;
                        if (chartIndicator.Category != null)
                            firstColumn = Math.Max(firstColumn, chartIndicator.Category.Column + chartIndicator.Category.ColumnCount);
                    }
                    else
                    {
                        // Not swapped: the series name keeps its columns, and its first row is
                        // pushed below the last category row.
                        firstColumn = chartIndicator.SeriesName.Column;
                        lastColumn = chartIndicator.SeriesName.Column + chartIndicator.SeriesName.ColumnCount - 1;
                        if (chartIndicator.Category != null)
                            firstRow = Math.Max(firstRow, chartIndicator.Category.Row + chartIndicator.Category.RowCount);
                    }
                    // Counts are inclusive, so columns 1 to 3 give a count of 3.
                    chartIndicator.SeriesName.Column = firstColumn;
                    chartIndicator.SeriesName.Row = firstRow;
                    chartIndicator.SeriesName.ColumnCount = lastColumn - firstColumn + 1;
                    chartIndicator.SeriesName.RowCount = lastRow - firstRow + 1;
                    // Data must span the same columns (swapped) or rows (not swapped) as the
                    // series name; when it does not, its old place is repainted, it is realigned,
                    // and dataChanged marks it for the event.
                    if (swapped)
                    {
                        if (indicator.Data.Column != firstColumn || indicator.Data.ColumnCount != chartIndicator.SeriesName.ColumnCount)
                        {
                            InvalidateIndicatorRanges(false, false, true);
                            indicator.Data.Column = firstColumn;
                            indicator.Data.ColumnCount = chartIndicator.SeriesName.ColumnCount;
                            dataChanged = true;
                        }
                    }
                    else if (indicator.Data.Row != firstRow || indicator.Data.RowCount != chartIndicator.SeriesName.RowCount)
                    {
                        InvalidateIndicatorRanges(false, false, true);
                        indicator.Data.Row = firstRow;
                        indicator.Data.RowCount = chartIndicator.SeriesName.RowCount;
                        dataChanged = true;
                    }
                }
                else if (categoryChanged)
                {
                    // Mirrors the series name case: swapped keeps the category's columns and
                    // starts it below the series name rows; not swapped keeps its rows and starts
                    // it right of the series name columns.
                    if (swapped)
                    {
                        firstColumn = chartIndicator.Category.Column;
                        lastColumn = chartIndicator.Category.Column + chartIndicator.Category.ColumnCount - 1;
                        if (chartIndicator.SeriesName != null)
                            firstRow = Math.Max(firstRow, chartIndicator.SeriesName.Row + chartIndicator.SeriesName.RowCount);
                    }
                    else
                    {
                        firstRow = chartIndicator.Category.Row;
                        lastRow = chartIndicator.Category.Row + chartIndicator.Category.RowCount - 1;
                        if (chartIndicator.SeriesName != null)
                            firstColumn = Math.Max(firstColumn, chartIndicator.SeriesName.Column + chartIndicator.SeriesName.ColumnCount);
                    }
                    chartIndicator.Category.Column = firstColumn;
                    chartIndicator.Category.Row = firstRow;
                    chartIndicator.Category.ColumnCount = lastColumn - firstColumn + 1;
                    chartIndicator.Category.RowCount = lastRow - firstRow + 1;
                    // Data is then realigned to the category, by rows when swapped and by columns
                    // otherwise.
                    if (swapped)
                    {
                        if (indicator.Data.Row != firstRow || indicator.Data.RowCount != chartIndicator.Category.RowCount)
                        {
                            InvalidateIndicatorRanges(false, false, true);
                            indicator.Data.Row = firstRow;
                            indicator.Data.RowCount = chartIndicator.Category.RowCount;
                            dataChanged = true;
                        }
                    }
                    else if (indicator.Data.Column != firstColumn || indicator.Data.ColumnCount != chartIndicator.Category.ColumnCount)
                    {
                        InvalidateIndicatorRanges(false, false, true);
                        indicator.Data.Column = firstColumn;
                        indicator.Data.ColumnCount = chartIndicator.Category.ColumnCount;
                        dataChanged = true;
                    }
                }
                else
                {
                    // Resizing data pushes its start past the header ranges. For example, not
                    // swapped, with the series name in column 0 and the category in row 0, data
                    // can start no earlier than row 1, column 1.
                    if (swapped)
                    {
                        if (chartIndicator.Category != null)
                            firstColumn = Math.Max(chartIndicator.Category.Column + chartIndicator.Category.ColumnCount, firstColumn);
                        if (chartIndicator.SeriesName != null)
                            firstRow = Math.Max(chartIndicator.SeriesName.Row + chartIndicator.SeriesName.RowCount, firstRow);
                    }
                    else
                    {
                        if (chartIndicator.SeriesName != null)
                            firstColumn = Math.Max(chartIndicator.SeriesName.Column + chartIndicator.SeriesName.ColumnCount, firstColumn);
                        if (chartIndicator.Category != null)
                            firstRow = Math.Max(chartIndicator.Category.Row + chartIndicator.Category.RowCount, firstRow);
                    }
                    indicator.Data.Column = firstColumn;
                    indicator.Data.Row = firstRow;
                    indicator.Data.ColumnCount = lastColumn - firstColumn + 1;
                    indicator.Data.RowCount = lastRow - firstRow + 1;
                    // Each header range is then matched to the new data extent along the axis it
                    // shares with data, repainting its old place first and flagging it for the
                    // event.
                    if (swapped)
                    {
                        if (chartIndicator.SeriesName != null)
                        {
                            if (chartIndicator.SeriesName.Column != firstColumn || chartIndicator.SeriesName.ColumnCount != indicator.Data.ColumnCount)
                            {
                                InvalidateIndicatorRanges(false, true, false);
                                chartIndicator.SeriesName.Column = firstColumn;
                                chartIndicator.SeriesName.ColumnCount = lastColumn - firstColumn + 1;
                                seriesNameChanged = true;
                            }
                        }
                        if (chartIndicator.Category != null && (chartIndicator.Category.Row != firstRow || chartIndicator.Category.RowCount != indicator.Data.RowCount))
                        {
                            InvalidateIndicatorRanges(true, false, false);
                            chartIndicator.Category.Row = firstRow;
                            chartIndicator.Category.RowCount = lastRow - firstRow + 1;
                            categoryChanged = true;
                        }
                    }
                    else
                    {
                        if (chartIndicator.SeriesName != null)
                        {
                            if (chartIndicator.SeriesName.Row != firstRow || chartIndicator.SeriesName.RowCount != indicator.Data.RowCount)
                            {
                                InvalidateIndicatorRanges(false, true, false);
                                chartIndicator.SeriesName.Row = firstRow;
                                chartIndicator.SeriesName.RowCount = lastRow - firstRow + 1;
                                seriesNameChanged = true;
                            }
                        }
                        if (chartIndicator.Category != null && (chartIndicator.Category.Column != firstColumn || chartIndicator.Category.ColumnCount != indicator.Data.ColumnCount))
                        {
                            InvalidateIndicatorRanges(true, false, false);
                            chartIndicator.Category.Column = firstColumn;
                            chartIndicator.Category.ColumnCount = lastColumn - firstColumn + 1;
                            categoryChanged = true;
                        }
                    }
                }
            }
            else
            {
                // GetDataRowCount is looked up by the series type; its result is compared with -1
                // below.
                int dataRowCount = SpreadChartExtension.Instance.GetDataRowCount(chartIndicatorState.Series.GetType());
                // Unless a category is resized, the rectangle collapses to one row or column
                // through the fixed corner when a series name or data range is resized or the
                // count is not -1, keeping the longer side; a tie keeps rows. Anchor (2,3) and
                // pointer (6,4) span four rows and one column, giving rows 2 to 6 in column 3.
                if ((dataRowCount != -1 || seriesNameChanged || dataChanged) && !categoryChanged)
                {
                    if (lastRow - firstRow >= lastColumn - firstColumn)
                    {
                        firstColumn = anchorColumn5;
                        lastColumn = firstColumn;
                    }
                    else
                    {
                        firstRow = anchorRow5;
                        lastRow = firstRow;
                    }
                }
                if (seriesNameChanged)
                {
                    chartIndicator.SeriesName.Column = firstColumn;
                    chartIndicator.SeriesName.Row = firstRow;
                    // A start of -1 can come only from a fixed corner of -1, since the pointer
                    // cell was checked above; the count then stays -1, the whole-row or
                    // whole-column form NormalizeFullRange also produces.
                    chartIndicator.SeriesName.ColumnCount = firstColumn == -1 ? -1 : lastColumn - firstColumn + 1;
                    chartIndicator.SeriesName.RowCount = firstRow == -1 ? -1 : lastRow - firstRow + 1;
                }
                else if (categoryChanged)
                {
                    chartIndicator.Category.Column = firstColumn;
                    chartIndicator.Category.Row = firstRow;
                    chartIndicator.Category.ColumnCount = firstColumn == -1 ? -1 : lastColumn - firstColumn + 1;
                    chartIndicator.Category.RowCount = firstRow == -1 ? -1 : lastRow - firstRow + 1;
                }
                else
                {
                    // Only the data range at HoveredChartDataIndex is changed; the walk stops
                    // there.
                    int index = 0;
                    foreach (SheetCellRange range in chartIndicator.Data)
                    {
                        if (index == HoveredChartDataIndex)
                        {
                            range.Column = firstColumn;
                            range.Row = firstRow;
                            range.ColumnCount = firstColumn == -1 ? -1 : lastColumn - firstColumn + 1;
                            range.RowCount = firstRow == -1 ? -1 : lastRow - firstRow + 1;
                            // A range already one row or column thick, or carrying a -1 count, is
                            // kept; otherwise it is cut to one line along its longer side.
                            if (range.ColumnCount <= 1 || range.RowCount <= 1)
                                break;
                            // The line kept is the one through the fixed corner: anchor row 5 with
                            // pointer row 3 gives Row 3 and RowCount 3, so Row moves to 3 + 2 = 5
                            // before the count becomes 1.
                            if (range.ColumnCount >= range.RowCount)
                            {
                                if (range.Row != anchorRow5)
                                    range.Row += range.RowCount - 1;
                                range.RowCount = 1;
                            }
                            else
                            {
                                if (range.Column != anchorColumn5)
                                    range.Column += range.ColumnCount - 1;
                                range.ColumnCount = 1;
                            }
                            break;
                        }
                        index++;
                    }
                }
            }

            // Resize is always set; the other flags name each range changed, including ranges
            // realigned above.
            IndicatorChangeType changeType = IndicatorChangeType.Resize;
            if (categoryChanged)
                changeType |= IndicatorChangeType.Category;
            if (seriesNameChanged)
                changeType |= IndicatorChangeType.SeriesName;
            if (dataChanged)
                changeType |= IndicatorChangeType.Data;
            IndicatorChangedEventArgs args = new IndicatorChangedEventArgs(chartIndicator, changeType);
            // Indicators that implement IIndicatorChangeListener receive the change directly; any
            // other is cast to ChartIndicator and raises its event.
            if (chartIndicator is IIndicatorChangeListener)
                ((IIndicatorChangeListener)chartIndicator).OnIndicatorChanged(spreadControl, args);
            else
                ((ChartIndicator)chartIndicator).RaiseIndicatorChanged(args);
            // Paints the ranges at their new place.
            InvalidateIndicatorRanges(categoryChanged, seriesNameChanged, dataChanged);
        }

        /// <summary>
        /// Ends a corner drag: rebuilds the indicator from the chart's current settings, compares
        /// it with the edited ranges and, when they differ, applies the edit as an undo action. The
        /// indicator state is kept while the chart is still selected.
        /// </summary>
        internal void CommitChartEdit()
        {
            IsCornerDragging = false;
            UndoAction action = null;
            if (chartIndicatorState == null || chartIndicatorState.Series == null)
            {
                // The adapter yields the ranges as the chart now stores them; it is created, read
                // and destroyed in that order.
                ChartIndicatorAdapter adapter = new ChartIndicatorAdapter((SpreadChart)AssociatedChartObject);
                adapter.CreateIndicator();
                SheetCellRange data = adapter.CombineData();
                SheetCellRange category = adapter.GetCategory();
                SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                // No action is built when all three ranges compare equal, so a drag that ends
                // where it began adds nothing to undo.
                if (data != ((ChartIndicator)chartIndicator).Data || category != chartIndicator.Category || seriesName != chartIndicator.SeriesName)
                    action = new SpreadChartUndoAction((SpreadChart)AssociatedChartObject, chartIndicator.Category, chartIndicator.SeriesName, ((ChartIndicator)chartIndicator).Data);
            }
            else
            {
                SeriesIndicatorAdapter adapter = new SeriesIndicatorAdapter(chartIndicatorState.Series);
                adapter.CreateIndicator();
                SheetCellRange[] data = adapter.Indicator.Data;
                SheetCellRange category = adapter.GetCategory();
                SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                // Brings a whole-row or whole-column category into the -1 count form before it is
                // compared.
                NormalizeFullRange(chartIndicator.Category);
                bool changed = category != chartIndicator.Category || seriesName != chartIndicator.SeriesName;
                if (!changed)
                {
                    // Data ranges are compared pairwise up to the adapter's count, so the edited
                    // list must have at least that many entries.
                    for (int i = 0, count = data.Length; i < count; i++)
                    {
                        if (data[i] != chartIndicator.Data[i])
                        {
                            changed = true;
                            break;
                        }
                    }
                }
                if (changed)
                    action = new SpreadChartSeriesIndicatorUndoAction((SpreadChart)AssociatedChartObject, chartIndicatorState.Series, chartIndicator.Category, chartIndicator.SeriesName, chartIndicator.Data);
            }

            // isHyperlinkEnabled is set true for the duration of the action and restored
            // afterwards.
            bool hyperlinkEnabled = spreadControl.isHyperlinkEnabled;
            spreadControl.isHyperlinkEnabled = true;
            if (action != null)
            {
                // With undo enabled the action goes through UndoManager so it can be undone;
                // otherwise it is applied directly.
                if (UndoEnabled)
                    UndoManager.PerformUndoAction(action);
                else
                    action.PerformAction(this);
            }
            spreadControl.isHyperlinkEnabled = hyperlinkEnabled;

            // State is cleared only when no windowless object is active and the chart is no longer
            // selected; the ranges are repainted first, because InvalidateIndicatorRanges does
            // nothing once indicatorHost is null.
            if (spreadControl.ActiveWindowlessObject == null && !((SpreadChart)AssociatedChartObject).IsChartObjectSelected())
            {
                InvalidateIndicatorRanges(true, true, true);
                indicatorHost = null;
                chartIndicator = null;
                AssociatedChartObject = null;
                chartIndicatorState = null;
                hoveringType = ChartDataIndicatorHoveringType.None;
            }
        }

        /// <summary>
        /// Shifts a range back inside the sheet without changing its size: a five-row range at row
        /// 98 of a 100-row sheet moves to row 95. Negative starts are raised to 0 only when the
        /// count is positive, so -1 whole-row or whole-column markers stay as they are.
        /// </summary>
        private void ClampRangeToSheet(SheetCellRange range)
        {
            SheetView sheet = range.SheetView;
            if (range.Row + range.RowCount > sheet.RowCount)
                range.Row = sheet.RowCount - range.RowCount;
            if (range.Column + range.ColumnCount > sheet.ColumnCount)
                range.Column = sheet.ColumnCount - range.ColumnCount;
            if (range.Row < 0 && range.RowCount > 0)
                range.Row = 0;
            if (range.Column < 0 && range.ColumnCount > 0)
                range.Column = 0;
        }

        /// <summary>
        /// Starts a move drag: stores the panes used by later hit tests and records the cell under
        /// the pointer as the last cell seen, which is -1 when the point misses the cells.
        /// </summary>
        internal void BeginIndicatorDrag(int rowPane, int columnPane, int row, int column, int x, int y)
        {
            ActiveRowPane = rowPane;
            formulaPressColumnPane = columnPane;
            HitTestCell(x, y, rowPane, columnPane, out anchorRow6, out anchorColumn6);
            IsCellDragging = true;
        }

        /// <summary>
        /// Moves the hovered range by the number of cells the pointer has crossed since the last
        /// call. A whole-chart indicator moves series name, category and data together along their
        /// shared axes within limits; a series indicator moves only the hovered range and clamps it
        /// to the sheet.
        /// </summary>
        internal void MoveIndicator(int x, int y)
        {
            int row, column;
            HitTestCell(x, y, ActiveRowPane, formulaPressColumnPane, out row, out column);
            if (row == -1 || column == -1)
                return;

            // Deltas are cell counts: moving from column 4 to column 6 gives a column delta of 2,
            // and the new cell becomes the reference for the next call.
            int rowDelta = row - anchorRow6;
            int columnDelta = column - anchorColumn6;
            if (rowDelta == 0 && columnDelta == 0)
                return;

            anchorColumn6 = column;
            anchorRow6 = row;
            bool isChartIndicator = chartIndicatorState == null || chartIndicatorState.Series == null;
            bool seriesNameHovered = hoveringType == ChartDataIndicatorHoveringType.Legend;
            bool dataHovered = hoveringType == ChartDataIndicatorHoveringType.Data;
            bool categoryHovered = hoveringType == ChartDataIndicatorHoveringType.Title;

            if (isChartIndicator)
            {
                ChartIndicator indicator = (ChartIndicator)chartIndicator;
                // byRow is set when the series name sits in a different row from the data, or the
                // category in a different column; it decides which axis each header range shares
                // with data.
                bool byRow = false;
                if (indicator.SeriesName != null && indicator.SeriesName.Row != indicator.Data.Row)
                    byRow = true;
                if (!byRow && indicator.Category != null && indicator.Category.Column != indicator.Data.Column)
                    byRow = true;

                // Dragging data moves both axes; dragging a header moves only one: category
                // columns and series name rows when not byRow, the reverse when byRow.
                int dataColumn = indicator.Data.Column;
                if ((categoryHovered && !byRow) || (seriesNameHovered && byRow) || dataHovered)
                    dataColumn += columnDelta;
                int dataRow = indicator.Data.Row;
                if ((seriesNameHovered && !byRow) || (categoryHovered && byRow) || dataHovered)
                    dataRow += rowDelta;

                // Limits keep data past the header ranges and its last cell within the sheet: if
                // GetPreviousVisibleColumn(sheet.ColumnCount) returns 49 and data is five columns
                // wide, maxColumn is 45.
                int minColumn = 0;
                int minRow = 0;
                SheetView sheet = GetSheetView();
                int maxColumn = GetPreviousVisibleColumn(sheet.ColumnCount) - indicator.Data.ColumnCount + 1;
                int maxRow = GetPreviousVisibleRow(sheet.RowCount) - indicator.Data.RowCount + 1;
                if (indicator.SeriesName != null)
                {
                    if (byRow)
                        minRow = indicator.SeriesName.Row + indicator.SeriesName.RowCount;
                    else
                        minColumn = indicator.SeriesName.Column + indicator.SeriesName.ColumnCount;
                }
                if (indicator.Category != null)
                {
                    if (byRow)
                        minColumn = indicator.Category.Column + indicator.Category.ColumnCount;
                    else
                        minRow = indicator.Category.Row + indicator.Category.RowCount;
                }
                // A step that would cross a limit is cancelled on that axis, and the anchor is
                // pulled back too so the next delta is measured from where the range actually
                // stayed.
                if (dataColumn < minColumn || dataColumn > maxColumn)
                {
                    dataColumn -= columnDelta;
                    anchorColumn6 -= columnDelta;
                }
                if (dataRow < minRow || dataRow > maxRow)
                {
                    dataRow -= rowDelta;
                    anchorRow6 -= rowDelta;
                }

                // A header counts as moved when the new data start differs from its start on the
                // shared axis; these flags choose what to repaint and report.
                bool seriesNameMoved = indicator.SeriesName != null && (byRow ? dataColumn != indicator.SeriesName.Column : dataRow != indicator.SeriesName.Row);
                bool categoryMoved = indicator.Category != null && (byRow ? dataRow != indicator.Category.Row : dataColumn != indicator.Category.Column);
                InvalidateIndicatorRanges(categoryMoved, seriesNameMoved, true);

                // Starts of -1 are left alone so whole-row or whole-column ranges keep their form.
                if (categoryHovered || dataHovered)
                {
                    if (indicator.Category != null)
                    {
                        if (byRow)
                        {
                            if (indicator.Category.Row >= 0)
                                indicator.Category.Row = dataRow;
                        }
                        else if (indicator.Category.Column >= 0)
                            indicator.Category.Column = dataColumn;
                    }
                    if (byRow)
                    {
                        if (indicator.Data.Row >= 0)
                            indicator.Data.Row = dataRow;
                    }
                    else if (indicator.Data.Column >= 0)
                        indicator.Data.Column = dataColumn;
                }
                if (seriesNameHovered || dataHovered)
                {
                    if (indicator.SeriesName != null)
                    {
                        if (byRow)
                        {
                            if (indicator.SeriesName.Column >= 0)
                                indicator.SeriesName.Column = dataColumn;
                        }
                        else if (indicator.SeriesName.Row >= 0)
                            indicator.SeriesName.Row = dataRow;
                    }
                    if (byRow)
                    {
                        if (indicator.Data.Column >= 0)
                            indicator.Data.Column = dataColumn;
                    }
                    else if (indicator.Data.Row >= 0)
                        indicator.Data.Row = dataRow;
                }

                // Move and Data are always reported here, since data is assigned in every hover
                // case above.
                IndicatorChangeType chartChangeType = IndicatorChangeType.Move | IndicatorChangeType.Data;
                if (categoryMoved)
                    chartChangeType |= IndicatorChangeType.Category;
                if (seriesNameMoved)
                    chartChangeType |= IndicatorChangeType.SeriesName;
                indicator.RaiseIndicatorChanged(new IndicatorChangedEventArgs(indicator, chartChangeType));
                InvalidateIndicatorRanges(categoryMoved, seriesNameMoved, true);
                return;
            }

            // Series indicator: only the hovered range moves, by the full delta on both axes.
            InvalidateIndicatorRanges(categoryHovered, seriesNameHovered, dataHovered);
            if (categoryHovered)
            {
                // A -1 start marks a whole row or column and is not shifted; ClampRangeToSheet
                // then pulls the range back inside the sheet.
                if (chartIndicator.Category.Column >= 0)
                    chartIndicator.Category.Column += columnDelta;
                if (chartIndicator.Category.Row >= 0)
                    chartIndicator.Category.Row += rowDelta;
                ClampRangeToSheet(chartIndicator.Category);
            }
            else if (seriesNameHovered)
            {
                if (chartIndicator.SeriesName.Column >= 0)
                    chartIndicator.SeriesName.Column += columnDelta;
                if (chartIndicator.SeriesName.Row >= 0)
                    chartIndicator.SeriesName.Row += rowDelta;
                ClampRangeToSheet(chartIndicator.SeriesName);
            }
            else
            {
                int index = -1;
                foreach (SheetCellRange range in chartIndicator.Data)
                {
                    index++;
                    if (index == HoveredChartDataIndex)
                    {
                        // A data range as wide or tall as the sheet is not shifted along that
                        // axis.
                        if (range.Column >= 0 && range.ColumnCount < range.SheetView.ColumnCount)
                            range.Column += columnDelta;
                        if (range.Row >= 0 && range.RowCount < range.SheetView.RowCount)
                            range.Row += rowDelta;
                        ClampRangeToSheet(range);
                        break;
                    }
                }
            }

            // The series indicator is expected to implement IIndicatorChangeListener; the direct
            // cast throws otherwise.
            IIndicatorChangeListener listener = (IIndicatorChangeListener)chartIndicator;
            IndicatorChangeType changeType = IndicatorChangeType.Move;
            if (categoryHovered)
                changeType |= IndicatorChangeType.Category;
            if (seriesNameHovered)
                changeType |= IndicatorChangeType.SeriesName;
            if (dataHovered)
                changeType |= IndicatorChangeType.Data;
            listener.OnIndicatorChanged(spreadControl, new IndicatorChangedEventArgs(chartIndicator, changeType));
            InvalidateIndicatorRanges(categoryHovered, seriesNameHovered, dataHovered);
        }

        /// <summary>
        /// Rewrites whole-row and whole-column ranges into one form: a -1 Row makes RowCount -1, a
        /// -1 Column makes ColumnCount -1, and when both are -1 the range becomes rows 0 to the
        /// sheet's last row, with Column and ColumnCount left at -1.
        /// </summary>
        private void NormalizeFullRange(SheetCellRange range)
        {
            if (range == null)
                return;

            bool wholeColumns = range.Row == -1;
            bool wholeRows = range.Column == -1;
            if (wholeColumns)
            {
                if (wholeRows)
                {
                    range.Row = 0;
                    range.RowCount = range.SheetView.RowCount;
                    range.ColumnCount = -1;
                    return;
                }
                range.RowCount = -1;
                return;
            }
            if (wholeRows)
                range.ColumnCount = -1;
        }

        /// <summary>
        /// Ends a move drag like CommitChartEdit ends a resize, but clears IsCellDragging, toggles
        /// isHyperlinkEnabled only when an action runs, and drops the indicator state when the
        /// EnhancedShapeEngine feature is off and no windowless object is active.
        /// </summary>
        internal void EndIndicatorDrag()
        {
            IsCellDragging = false;
            UndoAction action = null;
            if (chartIndicatorState == null || chartIndicatorState.Series == null)
            {
                ChartIndicatorAdapter adapter = new ChartIndicatorAdapter((SpreadChart)AssociatedChartObject);
                adapter.CreateIndicator();
                SheetCellRange data = adapter.CombineData();
                SheetCellRange category = adapter.GetCategory();
                SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                if (data != ((ChartIndicator)chartIndicator).Data || category != chartIndicator.Category || seriesName != chartIndicator.SeriesName)
                    action = new SpreadChartUndoAction((SpreadChart)AssociatedChartObject, chartIndicator.Category, chartIndicator.SeriesName, ((ChartIndicator)chartIndicator).Data);
            }
            else
            {
                SeriesIndicatorAdapter adapter = new SeriesIndicatorAdapter(chartIndicatorState.Series);
                adapter.CreateIndicator();
                SheetCellRange[] data = adapter.Indicator.Data;
                SheetCellRange category = adapter.GetCategory();
                SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                NormalizeFullRange(chartIndicator.Category);
                bool changed = category != chartIndicator.Category || seriesName != chartIndicator.SeriesName;
                if (!changed)
                {
                    for (int i = 0, count = data.Length; i < count; i++)
                    {
                        if (data[i] != chartIndicator.Data[i])
                        {
                            changed = true;
                            break;
                        }
                    }
                }
                if (changed)
                    action = new SpreadChartSeriesIndicatorUndoAction((SpreadChart)AssociatedChartObject, chartIndicatorState.Series, chartIndicator.Category, chartIndicator.SeriesName, chartIndicator.Data);
            }

            if (action != null)
            {
                bool hyperlinkEnabled = spreadControl.isHyperlinkEnabled;
                spreadControl.isHyperlinkEnabled = true;
                if (UndoEnabled)
                    UndoManager.PerformUndoAction(action);
                else
                    action.PerformAction(this);
                spreadControl.isHyperlinkEnabled = hyperlinkEnabled;
            }

            // Ranges are repainted before the fields are cleared, since InvalidateIndicatorRanges
            // needs indicatorHost and chartIndicator.
            if (!spreadControl.Features.EnhancedShapeEngine && spreadControl.ActiveWindowlessObject == null)
            {
                InvalidateIndicatorRanges(true, true, true);
                indicatorHost = null;
                chartIndicator = null;
                AssociatedChartObject = null;
                chartIndicatorState = null;
                hoveringType = ChartDataIndicatorHoveringType.None;
            }
        }

        /// <summary>
        /// Repaints the cells of the chosen ranges through RefreshRangeReference, and does nothing
        /// without an indicatorHost. Callers use it before and after a change so both old and new
        /// outlines are redrawn.
        /// </summary>
        internal void InvalidateIndicatorRanges(bool category, bool seriesName, bool data)
        {
            if (indicatorHost == null)
                return;

            if (data)
            {
                // A whole-chart indicator has a single data range; a series indicator has a list,
                // whose null entries are skipped.
                if (chartIndicator is ChartIndicator)
                {
                    RefreshRangeReference(((ChartIndicator)chartIndicator).Data.ToRangeReference());
                }
                else if (chartIndicator.Data != null)
                {
                    foreach (SheetCellRange range in chartIndicator.Data)
                    {
                        if (range != null)
                            RefreshRangeReference(range.ToRangeReference());
                    }
                }
            }
            if (category)
            {
                SheetCellRange categoryRange = chartIndicator.Category;
                if (categoryRange != null)
                    RefreshRangeReference(categoryRange.ToRangeReference());
            }
            if (seriesName)
            {
                SheetCellRange seriesNameRange = chartIndicator.SeriesName;
                if (seriesNameRange != null)
                    RefreshRangeReference(seriesNameRange.ToRangeReference());
            }
        }

        /// <summary>
        /// Repaints only the cells around a range's border, working on a copy so the caller's range
        /// keeps its -1 markers.
        /// </summary>
        private void InvalidateRangeBorders(SheetCellRange range)
        {
            if (range == null)
                return;

            range = range.Clone();
            // A -1 start is expanded to the whole row or column span.
            if (range.Row == -1)
            {
                range.Row = 0;
                range.RowCount = range.SheetView.RowCount;
            }
            if (range.Column == -1)
            {
                range.Column = 0;
                range.ColumnCount = range.SheetView.ColumnCount;
            }

            // A range two cells thick or less is repainted whole, with a one-cell margin clamped
            // to the sheet.
            if (range.RowCount <= 2 || range.ColumnCount <= 2)
            {
                int top = Math.Max(range.Row - 1, 0);
                int bottom = Math.Min(range.Row + range.RowCount, range.SheetView.RowCount - 1);
                int left = Math.Max(range.Column - 1, 0);
                int right = Math.Min(range.Column + range.ColumnCount, range.SheetView.ColumnCount - 1);
                RefreshRangeInViewports(new GrapeCity.CalcEngine.RangeReference(top, left, bottom, right), false);
                return;
            }

            // Larger ranges refresh four bands: for rows 10 to 19 and columns 5 to 9, the top band
            // is rows 9 to 10 and the bottom band rows 19 to 20, both across columns 4 to 10, and
            // the side bands are rows 11 to 18 over columns 4 to 5 and 9 to 10.
            int firstColumn = Math.Max(range.Column - 1, 0);
            int lastColumn = Math.Min(range.Column + range.ColumnCount, range.SheetView.ColumnCount - 1);
            int bandTop = Math.Max(range.Row - 1, 0);
            int bandBottom = range.Row;
            int innerTop = bandBottom + 1;
            RefreshRangeInViewports(new GrapeCity.CalcEngine.RangeReference(bandTop, firstColumn, bandBottom, lastColumn), false);
            bandTop = range.Row + range.RowCount - 1;
            bandBottom = Math.Min(bandTop + 1, range.SheetView.RowCount - 1);
            int innerBottom = bandTop - 1;
            RefreshRangeInViewports(new GrapeCity.CalcEngine.RangeReference(bandTop, firstColumn, bandBottom, lastColumn), false);
            RefreshRangeInViewports(new GrapeCity.CalcEngine.RangeReference(innerTop, firstColumn, innerBottom, range.Column), false);
            RefreshRangeInViewports(new GrapeCity.CalcEngine.RangeReference(innerTop, range.Column + range.ColumnCount - 1, innerBottom, lastColumn), false);
        }

        /// <summary>
        /// Maps a point to a cell in the given panes. When only one axis hits, the other comes back
        /// -1, and a missing sheet gives -1 for both; callers treat any -1 as a miss.
        /// </summary>
        private void HitTestCell(int x, int y, int rowPane, int columnPane, out int row, out int column)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                column = row = -1;
                return;
            }

            SheetSegment rowSegment = FindRowSegment(rowPane, y, true);
            AxisBand columnBand = FindColumnSegment(columnPane, x, true);
            if (rowSegment != null || columnBand != null)
            {
                row = rowSegment != null ? rowSegment.Index : -1;
                column = columnBand != null ? columnBand.Index : -1;
                return;
            }
            column = row = -1;
        }

        /// <summary>
        /// Turns a point into a cell and the offset inside that cell, searching the viewport under
        /// the point.
        /// </summary>
        internal GrapeCity.Spreadsheet.Drawing.AnchorPoint GetAnchorPoint(int x, int y, double scaleX = 1d, double scaleY = 1d, bool snapToCell = false)
        {
            SheetView sheet = GetSheetView();
            int rowViewport = GetRowViewportIndexAt(y);
            int columnViewport = GetColumnViewportIndexAt(x);
            SheetSegment rowSegment = GetRowSegmentByViewport(rowViewport, y);
            AxisBand columnBand = GetColumnSegmentByViewport(columnViewport, x);
            if (rowSegment != null && columnBand != null)
            {
                int row = rowSegment.Index;
                int column = columnBand.Index;
                double rowOffset = y - rowSegment.Origin;
                // In right-to-left layout the column offset is measured from the cell's right
                // edge.
                double columnOffset = IsLeftToRight() ? x - columnBand.Start : columnBand.Start + columnBand.Size - x;
                // Snapping rounds to the nearest cell boundary: in a row of size 20, a point 12
                // units down moves to the next row, clamped to the last row, and both offsets
                // become 0.
                if (snapToCell)
                {
                    if (rowOffset > rowSegment.Size / 2)
                        row = Math.Min(row + 1, sheet.RowCount - 1);
                    if (columnOffset > columnBand.Size / 2)
                        column = Math.Min(column + 1, sheet.ColumnCount - 1);
                    rowOffset = 0d;
                    columnOffset = 0d;
                }
                else
                {
                    // Without snapping, offsets are divided by the scale factors, which default to
                    // 1.
                    rowOffset /= scaleY;
                    columnOffset /= scaleX;
                }
                return new GrapeCity.Spreadsheet.Drawing.AnchorPoint(row, rowOffset, column, columnOffset);
            }

            // On a chart sheet with no cell under the point, the anchor is cell (0,0) with the
            // point as offset, adjusted only by a negative viewport offset.
            if (((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
            {
                double offsetX, offsetY;
                GetViewportOffsets(rowViewport, columnViewport, out offsetX, out offsetY);
                return new GrapeCity.Spreadsheet.Drawing.AnchorPoint(0, y + Math.Min(0d, offsetY), 0, x + Math.Min(0d, offsetX));
            }
            // Any other miss gives the (-1, 0, -1, 0) anchor.
            return new GrapeCity.Spreadsheet.Drawing.AnchorPoint(-1, 0d, -1, 0d);
        }
    }

}
