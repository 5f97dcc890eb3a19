/*
 * Handles interactive editing of a chart's data indicator, meaning the highlighted category,
 * series-name and data ranges drawn over sheet cells, and supplies group-bar properties and
 * group-bar cell painting for the active sheet. BeginChartDrag records the drag's start viewport
 * and anchor cell. MoveChartIndicator then shifts ranges of ActiveIndicator on each mouse move,
 * raising change events and invalidating old and new cells. FinishChartIndicatorEdit or
 * ApplyChartIndicatorChanges compares the edited ranges with those the chart currently holds and,
 * when they differ, commits them through an undo action. The fields chartContext, ActiveIndicator,
 * chart, indicatorSource and ChartDataIndicatorType are shared with PaintChartIndicators and are
 * cleared together once editing ends. The group part reads sheet settings scaled by
 * ControlScaleDimension and draws nested group cells with indent strips, a button image and an
 * optional border, on screen or to PDF.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region Chart
        /// <summary>
        /// Commits the edited indicator. A fresh indicator is rebuilt from the chart through an
        /// adapter to read the ranges the chart uses now, and these are compared with
        /// ActiveIndicator. An undo action carrying the edited ranges is built only when something
        /// differs. The first branch covers the whole chart shape and the second covers a single
        /// series.
        /// </summary>
        internal void ApplyChartIndicatorChanges()
        {
            // The update flag is cleared before the commit, so anything the action triggers no
            // longer sees an update in progress.
            IsChartUpdating = false;
            FarPoint.Win.Spread.UndoRedo.UndoAction action = null;
            // With no indicator source or no series, the whole chart shape is being edited rather
            // than one series.
            if (indicatorSource == null || indicatorSource.Series == null)
            {
                // Chart Shape.
                FarPoint.Win.Spread.Chart.ChartIndicatorAdapter adapter = new FarPoint.Win.Spread.Chart.ChartIndicatorAdapter(((FarPoint.Win.Spread.Chart.SpreadChart)(chart)));
                // The adapter's indicator exists only long enough to read the chart's current
                // combined data, category and series name; DestoryIndicator releases it before the
                // comparison.
                adapter.CreateIndicator();
                FarPoint.Win.Spread.Chart.SheetCellRange combineData = adapter.CombineData();
                FarPoint.Win.Spread.Chart.SheetCellRange category = adapter.GetCategory();
                FarPoint.Win.Spread.Chart.SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                // When data, category and series name all compare equal, no action is created, so
                // nothing is performed and no entry reaches the undo history.
                if (combineData != ((FarPoint.Win.Spread.Chart.ChartIndicator)(this.ActiveIndicator)).Data ||
                    category != ActiveIndicator.Category || seriesName != ActiveIndicator.SeriesName)
                {
                    // The action receives the edited ranges from ActiveIndicator; the ranges just
                    // read from the adapter are used only for the comparison.
                    action = (FarPoint.Win.Spread.UndoRedo.UndoAction)new FarPoint.Win.Spread.Chart.SpreadChartUndoAction(
                        (FarPoint.Win.Spread.Chart.SpreadChart)(chart), ActiveIndicator.Category, ActiveIndicator.SeriesName,
                        ((FarPoint.Win.Spread.Chart.ChartIndicator)(this.ActiveIndicator)).Data);
                }
            }
            else
            {
                // Chart Series
                FarPoint.Win.Spread.Chart.SeriesIndicatorAdapter adapter = new FarPoint.Win.Spread.Chart.SeriesIndicatorAdapter(indicatorSource.Series);
                // Same read-compare-release sequence as the chart-shape branch, but through the
                // series adapter, whose Data is an array with one range per data part.
                adapter.CreateIndicator();
                FarPoint.Win.Spread.Chart.SheetCellRange[] combineData = adapter.Indicator.Data;
                FarPoint.Win.Spread.Chart.SheetCellRange category = adapter.GetCategory();
                FarPoint.Win.Spread.Chart.SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                // Rewrites -1 coordinates in the edited category into the full-span form before it
                // is compared and before the action takes it; see NormalizeRangeFullSpan.
                NormalizeRangeFullSpan(ActiveIndicator.Category);
                bool bModified = (category != ActiveIndicator.Category || seriesName != ActiveIndicator.SeriesName);
                if (!bModified)
                {
                    // Data is compared element by element up to the length of the adapter's array.
                    // ActiveIndicator.Data must therefore hold at least that many entries, and any
                    // entries beyond that length are not compared.
                    for (int i = 0, j = combineData.Length; i < j; i++)
                    {
                        if (combineData[i] != ActiveIndicator.Data[i])
                        {
                            bModified = true;
                            break;
                        }
                    }
                }
                if (bModified)
                {
                    action = (FarPoint.Win.Spread.UndoRedo.UndoAction)new FarPoint.Win.Spread.Chart.SpreadChartSeriesIndicatorUndoAction(
                        (FarPoint.Win.Spread.Chart.SpreadChart)(chart), indicatorSource.Series, ActiveIndicator.Category, ActiveIndicator.SeriesName, ActiveIndicator.Data);
                }
            }

            if (action != null)
            {
                // SuppressChartEvents is saved and restored around the action. Chart events raised
                // while it runs are suppressed, and a true value already set by an outer caller is
                // kept afterwards.
                bool bSuspended = spreadControl.SuppressChartEvents;
                spreadControl.SuppressChartEvents = true;
                // With undo allowed, UndoManager performs and records the action; otherwise it is
                // performed directly and leaves no undo entry.
                if (AllowUndoInternal)
                {
                    UndoManager.PerformUndoAction(action);
                }
                else
                {
                    action.PerformAction(this);
                }
                spreadControl.SuppressChartEvents = bSuspended;
            }
            // Editing state is released only when no windowless object is active and no chart
            // object is still selected; otherwise the indicator stays up for further editing.
            // Invalidation must run before the fields are cleared, because InvalidateChartRanges
            // reads ActiveIndicator and returns early once chartContext is null.
            if (spreadControl.ActiveWindowlessObject == null && !(((FarPoint.Win.Spread.Chart.SpreadChart)(chart)).IsChartObjectSelected()))
            {
                InvalidateChartRanges(true, true, true);

                chartContext = null;
                ActiveIndicator = null;
                chart = null;
                indicatorSource = null;
                ChartDataIndicatorType = ChartDataIndicatorHoveringType.None;
            }
        }

        /// <summary>
        /// Shifts a range back inside its sheet without changing its size. First the start is
        /// pulled back so the end fits, then a negative start is raised to 0. Example: with 100
        /// sheet rows, Row 97 and RowCount 5 become Row 95. If RowCount alone exceeds the sheet,
        /// the first step gives a negative row and the second sets it to 0.
        /// </summary>
        private void ClampRangeToSheet(FarPoint.Win.Spread.Chart.SheetCellRange cr)
        {
            SheetView sheet = cr.SheetView;
            if ((cr.Row + cr.RowCount) > sheet.RowCount)
                cr.Row = (sheet.RowCount - cr.RowCount);
            if ((cr.Column + cr.ColumnCount) > sheet.ColumnCount)
                cr.Column = (sheet.ColumnCount - cr.ColumnCount);
            // The count check leaves a -1 start with a zero or negative count untouched, so the
            // whole-row or whole-column form produced by NormalizeRangeFullSpan survives clamping.
            if (cr.Row < 0 && cr.RowCount > 0)
                cr.Row = 0;
            if (cr.Column < 0 && cr.ColumnCount > 0)
                cr.Column = 0;
        }

        /// <summary>
        /// Starts a drag. The viewport under the mouse is kept in MoveStartRow and MoveStartColumn,
        /// and the cell hit there becomes the anchor against which MoveChartIndicator measures each
        /// move. The anchor is -1 when nothing is hit.
        /// </summary>
        internal void BeginChartDrag(int rowViewport, int colViewport, int parentRowViewport, int parentColViewport, int mouseX, int mouseY)
        {
            this.MoveStartRow = rowViewport;
            this.MoveStartColumn = colViewport;
            HitTestChartCell(mouseX, mouseY, rowViewport, colViewport, out ChartAnchorRow, out ChartAnchorColumn);
            IsChartDragging = true;
        }

        /// <summary>
        /// Hit-tests the mouse in the viewport recorded at drag start and turns the difference from
        /// the anchor cell into a row and column delta. It then moves the chart-shape ranges as a
        /// linked set, or moves only the hovered part of a series indicator.
        /// </summary>
        internal void MoveChartIndicator(int mouseX, int mouseY)
        {
            int newRowIndex;
            int newColumnIndex;

            HitTestChartCell(mouseX, mouseY, MoveStartRow, MoveStartColumn, out newRowIndex, out newColumnIndex);
            // Off any cell, the move is ignored and the anchor is kept, so the next valid hit is
            // measured from the last accepted cell.
            if (newRowIndex == -1 || newColumnIndex == -1)
            {
                return;
            }

            int rowMove = newRowIndex - ChartAnchorRow;
            int columnMove = newColumnIndex - ChartAnchorColumn;
            if (rowMove != 0 || columnMove != 0)
            {
                // The anchor advances before the limits are checked; a rejected axis below reverts
                // both the position and the anchor.
                ChartAnchorColumn = newColumnIndex;
                ChartAnchorRow = newRowIndex;
                // isTitle marks the chart-shape case, where ActiveIndicator is a ChartIndicator
                // with a single Data range; the flags after it tell which part is being hovered
                // and dragged.
                bool isTitle = (this.indicatorSource == null || this.indicatorSource.Series == null);
                bool isLegend = this.ChartDataIndicatorType == ChartDataIndicatorHoveringType.Legend;
                bool isData = this.ChartDataIndicatorType == ChartDataIndicatorHoveringType.Data;
                bool isCrTitle = this.ChartDataIndicatorType == ChartDataIndicatorHoveringType.Title;
                if (isTitle)
                {
                    FarPoint.Win.Spread.Chart.ChartIndicator cil = (FarPoint.Win.Spread.Chart.ChartIndicator)(this.ActiveIndicator);
                    // isRowChart is set when the series name starts on a different row from the
                    // data or, failing that, when the category starts in a different column from
                    // the data. It decides which axis each part may move along.
                    bool isRowChart = false;
                    if (cil.SeriesName != null)
                    {
                        if (cil.SeriesName.Row != cil.Data.Row)
                        {
                            isRowChart = true;
                        }
                    }
                    if (!isRowChart)
                    {
                        if (cil.Category != null)
                        {
                            if (cil.Category.Column != cil.Data.Column)
                            {
                                isRowChart = true;
                            }
                        }
                    }

                    // Dragging the title moves columns when isRowChart is false and rows when it
                    // is true, the legend moves the other axis, and data moves both. Example: with
                    // isRowChart false, dragging the legend by rowMove 2 and columnMove 1 changes
                    // only newRow, by 2.
                    int newCol = cil.Data.Column;
                    if (((isCrTitle && !isRowChart) || (isLegend && isRowChart)) || isData)
                    {
                        newCol += columnMove;
                    }
                    int newRow = cil.Data.Row;
                    if (((isLegend && !isRowChart) || (isCrTitle && isRowChart)) || isData)
                    {
                        newRow += rowMove;
                    }

                    // maxCol and maxRow are lower limits that keep the data after the end of the
                    // series-name or category header. Example: in the non-row case, a category
                    // with Row 0 and RowCount 1 gives maxRow 1, so the data cannot move above row
                    // 1.
                    int maxCol = 0;
                    int maxRow = 0;

                    var sheet = GetSheetView();
                    // Upper limits are the last visible column or row minus the data size plus
                    // one, so the whole data range stays visible. Example: last visible column 49
                    // and 3 data columns give a limit of 47.
                    int currentViewPortRight = GetPreviousVisibleColumn(sheet.ColumnCount) - cil.Data.ColumnCount + 1;
                    int currentViewPortBottom = GetPreviousVisibleRow(sheet.RowCount) - cil.Data.RowCount + 1;
                    if (cil.SeriesName != null)
                    {
                        if (isRowChart)
                        {
                            maxRow = cil.SeriesName.Row + cil.SeriesName.RowCount;
                        }
                        else
                        {
                            maxCol = cil.SeriesName.Column + cil.SeriesName.ColumnCount;
                        }
                    }
                    if (cil.Category != null)
                    {
                        if (isRowChart)
                        {
                            maxCol = cil.Category.Column + cil.Category.ColumnCount;
                        }
                        else
                        {
                            maxRow = cil.Category.Row + cil.Category.RowCount;
                        }
                    }

                    // An out-of-limit move is undone on that axis only, together with the anchor,
                    // so the other axis can still move.
                    if (newCol < maxCol || newCol > currentViewPortRight)
                    {
                        newCol -= columnMove;
                        ChartAnchorColumn -= columnMove;
                    }
                    if (newRow < maxRow || newRow > currentViewPortBottom)
                    {
                        newRow -= rowMove;
                        ChartAnchorRow -= rowMove;
                    }

                    // The series name or category counts as changed only when the new position
                    // differs from it along the axis it shares with the data. These flags choose
                    // what gets invalidated and which change bits are raised.
                    bool isSeriesNameChanged = cil.SeriesName != null && ((isRowChart) ? (newCol != cil.SeriesName.Column) : (newRow != cil.SeriesName.Row));
                    bool isCategoryChanged = cil.Category != null && ((isRowChart) ? (newRow != cil.Category.Row) : (newCol != cil.Category.Column));

                    // Old positions are invalidated before the ranges change; the matching call
                    // after the event invalidates the new positions.
                    this.InvalidateChartRanges(isCategoryChanged, isSeriesNameChanged, true);
                    // A title or data drag moves category and data together along one axis. The >=
                    // 0 checks leave -1 whole-row or whole-column coordinates in place.
                    if ((isCrTitle || isData))
                    {
                        if (cil.Category != null)
                        {
                            if (isRowChart)
                            {
                                if (cil.Category.Row >= 0)
                                {
                                    cil.Category.Row = newRow;
                                }

                            }
                            else
                            {
                                if (cil.Category.Column >= 0)
                                {
                                    cil.Category.Column = newCol;
                                }
                            }
                        }
                        if (isRowChart)
                        {
                            if (cil.Data.Row >= 0)
                            {
                                cil.Data.Row = newRow;
                            }

                        }
                        else
                        {
                            if (cil.Data.Column >= 0)
                            {
                                cil.Data.Column = newCol;
                            }
                        }
                    }
                    // A legend or data drag moves series name and data together along the other
                    // axis, again skipping -1 coordinates.
                    if (isLegend || isData)
                    {
                        if (cil.SeriesName != null)
                        {
                            if (isRowChart)
                            {
                                if (cil.SeriesName.Column >= 0)
                                {
                                    cil.SeriesName.Column = newCol;
                                }
                            }
                            else
                            {
                                if (cil.SeriesName.Row >= 0)
                                {
                                    cil.SeriesName.Row = newRow;
                                }
                            }
                        }
                        if (isRowChart)
                        {
                            if (cil.Data.Column >= 0)
                            {
                                cil.Data.Column = newCol;
                            }
                        }
                        else
                        {
                            if (cil.Data.Row >= 0)
                            {
                                cil.Data.Row = newRow;
                            }
                        }
                    }
                    // For the chart shape, Move and Data are always reported, with Category and
                    // SeriesName added only when those ranges moved.
                    FarPoint.Win.Spread.Chart.IndicatorChangeType changeType = FarPoint.Win.Spread.Chart.IndicatorChangeType.Move | FarPoint.Win.Spread.Chart.IndicatorChangeType.Data;
                    if (isCategoryChanged)
                    {
                        changeType |= FarPoint.Win.Spread.Chart.IndicatorChangeType.Category;
                    }
                    if (isSeriesNameChanged)
                    {
                        changeType |= FarPoint.Win.Spread.Chart.IndicatorChangeType.SeriesName;
                    }
                    cil.RaiseIndicatorChanged(new FarPoint.Win.Spread.Chart.IndicatorChangedEventArgs(cil, changeType));
                    InvalidateChartRanges(isCategoryChanged, isSeriesNameChanged, true);
                }
                else
                {
                    // Series case: only the dragged part is invalidated, moved by both deltas and
                    // clamped, and then invalidated again.
                    InvalidateChartRanges(isCrTitle, isLegend, isData);
                    // The category moves by both deltas; a -1 coordinate is left unchanged on its
                    // axis before clamping.
                    if (isCrTitle)
                    {
                        if (this.ActiveIndicator.Category.Column >= 0)
                        {
                            this.ActiveIndicator.Category.Column += columnMove;
                        }

                        if (this.ActiveIndicator.Category.Row >= 0)
                        {
                            this.ActiveIndicator.Category.Row += rowMove;
                        }

                        this.ClampRangeToSheet(this.ActiveIndicator.Category);
                    }
                    else if (isLegend)
                    {
                        if (this.ActiveIndicator.SeriesName.Column >= 0)
                        {
                            this.ActiveIndicator.SeriesName.Column += columnMove;
                        }

                        if (this.ActiveIndicator.SeriesName.Row >= 0)
                        {
                            this.ActiveIndicator.SeriesName.Row += rowMove;
                        }

                        this.ClampRangeToSheet(this.ActiveIndicator.SeriesName);
                    }
                    else
                    {
                        // Only the range at ActiveSeriesIndex moves. A range spanning the sheet's
                        // full width or height is not moved on that axis, and the loop stops after
                        // the match.
                        int i = -1;
                        foreach (FarPoint.Win.Spread.Chart.SheetCellRange cr in this.ActiveIndicator.Data)
                        {
                            i++;
                            if (i == this.ActiveSeriesIndex)
                            {
                                if (cr.Column >= 0 && cr.ColumnCount < cr.SheetView.ColumnCount)
                                {
                                    cr.Column += columnMove;
                                }
                                if (cr.Row >= 0 && cr.RowCount < cr.SheetView.RowCount)
                                {
                                    cr.Row += rowMove;
                                }

                                this.ClampRangeToSheet(cr);
                                break;
                            }
                        }
                    }

                    // The series indicator raises its change event through the spread control,
                    // with Move plus a bit for the part that was dragged.
                    global::SeriesIndicator cis = (global::SeriesIndicator)(this.ActiveIndicator);
                    FarPoint.Win.Spread.Chart.IndicatorChangeType type = FarPoint.Win.Spread.Chart.IndicatorChangeType.Move;
                    if (isCrTitle)
                    {
                        type |= FarPoint.Win.Spread.Chart.IndicatorChangeType.Category;
                    }
                    if (isLegend)
                    {
                        type |= FarPoint.Win.Spread.Chart.IndicatorChangeType.SeriesName;
                    }
                    if (isData)
                    {
                        type |= FarPoint.Win.Spread.Chart.IndicatorChangeType.Data;
                    }
                    cis.RaiseIndicatorChanged(this.spreadControl, new FarPoint.Win.Spread.Chart.IndicatorChangedEventArgs(this.ActiveIndicator, type));
                    this.InvalidateChartRanges(isCrTitle, isLegend, isData);
                }
            }
        }

        /// <summary>
        /// Rewrites -1 markers in place; a null range is ignored. With both Row and Column at -1,
        /// Row becomes 0 with RowCount set to the sheet's row count and ColumnCount set to -1,
        /// while Column stays -1. With only Row at -1, RowCount becomes -1; with only Column at -1,
        /// ColumnCount becomes -1. Example: on a 500-row sheet, Row -1 and Column -1 become Row 0,
        /// RowCount 500, Column -1, ColumnCount -1.
        /// </summary>
        private void NormalizeRangeFullSpan(FarPoint.Win.Spread.Chart.SheetCellRange cr)
        {
            if (cr != null)
            {
                bool rowUnbounded = cr.Row == -1;
                bool colUnbounded = cr.Column == -1;
                if (rowUnbounded)
                {
                    if (colUnbounded)
                    {
                        cr.Row = 0;
                        cr.RowCount = cr.SheetView.RowCount;
                        cr.ColumnCount = -1;
                    }
                    else
                    {
                        cr.RowCount = -1;
                    }
                }
                else if (colUnbounded)
                {
                    cr.ColumnCount = -1;
                }
            }
        }

        /// <summary>
        /// Ends a drag and commits the edit in the same way as ApplyChartIndicatorChanges,
        /// including the comparison, undo handling and event suppression. Only the clearing
        /// condition differs: state is released when the enhanced shape engine is off and no
        /// windowless object is active.
        /// </summary>
        internal void FinishChartIndicatorEdit()
        {
            IsChartDragging = false;
            FarPoint.Win.Spread.UndoRedo.UndoAction action = null;
            // Chart-shape case: the chart's current ranges are read through a short-lived adapter
            // and compared with the edited single-range indicator.
            if (indicatorSource == null || indicatorSource.Series == null)
            {
                FarPoint.Win.Spread.Chart.ChartIndicatorAdapter adapter = new FarPoint.Win.Spread.Chart.ChartIndicatorAdapter((FarPoint.Win.Spread.Chart.SpreadChart)chart);
                adapter.CreateIndicator();
                FarPoint.Win.Spread.Chart.SheetCellRange combineData = adapter.CombineData();
                FarPoint.Win.Spread.Chart.SheetCellRange category = adapter.GetCategory();
                FarPoint.Win.Spread.Chart.SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                if (combineData != ((FarPoint.Win.Spread.Chart.ChartIndicator)(ActiveIndicator)).Data ||
                    category != ActiveIndicator.Category || seriesName != ActiveIndicator.SeriesName)
                {
                    action = (FarPoint.Win.Spread.UndoRedo.UndoAction)new FarPoint.Win.Spread.Chart.SpreadChartUndoAction(
                        (FarPoint.Win.Spread.Chart.SpreadChart)chart, ActiveIndicator.Category, ActiveIndicator.SeriesName,
                        ((FarPoint.Win.Spread.Chart.ChartIndicator)(ActiveIndicator)).Data);
                }
            }
            else
            {
                // Series case: the same comparison over the series adapter's range array.
                FarPoint.Win.Spread.Chart.SeriesIndicatorAdapter adapter = new FarPoint.Win.Spread.Chart.SeriesIndicatorAdapter(indicatorSource.Series);
                adapter.CreateIndicator();
                FarPoint.Win.Spread.Chart.SheetCellRange[] combineData = adapter.Indicator.Data;
                FarPoint.Win.Spread.Chart.SheetCellRange category = adapter.GetCategory();
                FarPoint.Win.Spread.Chart.SheetCellRange seriesName = adapter.GetSeriesName();
                adapter.DestoryIndicator();
                NormalizeRangeFullSpan(ActiveIndicator.Category);
                bool bModified = (category != ActiveIndicator.Category || seriesName != ActiveIndicator.SeriesName);
                if (!bModified)
                {
                    for (int i = 0, j = combineData.Length; i < j; i++)
                    {
                        if (combineData[i] != ActiveIndicator.Data[i])
                        {
                            bModified = true;
                            break;
                        }
                    }
                }
                if (bModified)
                {
                    action = (FarPoint.Win.Spread.UndoRedo.UndoAction)new FarPoint.Win.Spread.Chart.SpreadChartSeriesIndicatorUndoAction(
                        (FarPoint.Win.Spread.Chart.SpreadChart)chart, indicatorSource.Series, ActiveIndicator.Category, ActiveIndicator.SeriesName, ActiveIndicator.Data);
                }
            }

            // Event suppression is saved and restored around the action, exactly as in
            // ApplyChartIndicatorChanges.
            if (action != null)
            {
                bool bSuspended = spreadControl.SuppressChartEvents;
                spreadControl.SuppressChartEvents = true;
                if (AllowUndoInternal)
                {
                    UndoManager.PerformUndoAction(action);
                }
                else
                {
                    action.PerformAction(this);
                }
                spreadControl.SuppressChartEvents = bSuspended;
            }
            // Invalidation precedes clearing, since InvalidateChartRanges needs chartContext and
            // ActiveIndicator.
            if (!spreadControl.Features.EnhancedShapeEngine && spreadControl.ActiveWindowlessObject == null)
            {
                InvalidateChartRanges(true, true, true);

                chartContext = null;
                ActiveIndicator = null;
                chart = null;
                indicatorSource = null;
                ChartDataIndicatorType = ChartDataIndicatorHoveringType.None;
            }
        }

        /// <summary>
        /// Marks the selected indicator ranges for repaint; it does nothing while chartContext is
        /// null. With chartContext set and any flag true, ActiveIndicator must be non-null.
        /// </summary>
        internal void InvalidateChartRanges(bool category, bool seriesName, bool data)
        {
            if (chartContext == null)
            {
                return;
            }
            if (data)
            {
                // A ChartIndicator has a single Data range; any other indicator holds an array,
                // whose null entries are skipped.
                if (this.ActiveIndicator is FarPoint.Win.Spread.Chart.ChartIndicator)
                {
                    InvalidateRange(((FarPoint.Win.Spread.Chart.ChartIndicator)(this.ActiveIndicator)).Data.ToRangeReference());
                }
                else if (ActiveIndicator.Data != null)
                {
                    foreach (FarPoint.Win.Spread.Chart.SheetCellRange cr in this.ActiveIndicator.Data)
                    {
                        if (cr != null)
                        {
                            InvalidateRange(cr.ToRangeReference());
                        }
                    }
                }
            }

            if (category)
            {
                // Category and series name are each skipped when null.
                var cr = this.ActiveIndicator.Category;
                if (cr != null)
                {
                    InvalidateRange(cr.ToRangeReference());
                }
            }

            if (seriesName)
            {
                var cr = this.ActiveIndicator.SeriesName;
                if (cr != null)
                {
                    InvalidateRange(cr.ToRangeReference());
                }
            }
        }
        /// <summary>
        /// Repaints the one-cell band around a range's border rather than its inside. The range is
        /// cloned so the caller's range keeps its -1 markers, which become full spans here. For
        /// ranges larger than 2 in both directions, four strips are invalidated; smaller ranges are
        /// repainted whole with a one-cell margin. Every strip is clamped to the sheet.
        /// </summary>
        private void InvalidateRangeEdges(FarPoint.Win.Spread.Chart.SheetCellRange cr)
        {
            if (cr == null)
            {
                return;
            }

            cr = cr.Clone();
            if (cr.Row == -1)
            {
                cr.Row = 0;
                cr.RowCount = cr.SheetView.RowCount;
            }
            if (cr.Column == -1)
            {
                cr.Column = 0;
                cr.ColumnCount = cr.SheetView.ColumnCount;
            }
            // Example: Row 5, RowCount 4, Column 2, ColumnCount 3 on a large sheet give r1 4, c1 1
            // and c2 5. The strips are top rows 4-5, bottom rows 8-9 (both over columns 1-5), left
            // columns 1-2 and right columns 4-5 (both over rows 6-7).
            if (cr.RowCount > 2 && cr.ColumnCount > 2)
            {
                int r1 = Math.Max(cr.Row - 1, 0);
                int c1 = Math.Max(cr.Column - 1, 0), c2 = Math.Min(cr.Column + cr.ColumnCount, cr.SheetView.ColumnCount - 1);
                int r_;
                r_ = cr.Row;
                InvalidateRangeCore(new GrapeCity.CalcEngine.RangeReference(r1, c1, r_, c2), false);
                r_ += cr.RowCount - 1;
                InvalidateRangeCore(new GrapeCity.CalcEngine.RangeReference(r_, c1, Math.Min(r_ + 1, cr.SheetView.RowCount - 1), c2), false);
                InvalidateRangeCore(new GrapeCity.CalcEngine.RangeReference(cr.Row + 1, c1, r_ - 1, cr.Column), false);
                InvalidateRangeCore(new GrapeCity.CalcEngine.RangeReference(cr.Row + 1, cr.Column + cr.ColumnCount - 1, r_ - 1, c2), false);
            }
            else
            {
                int r1 = Math.Max(cr.Row - 1, 0), r2 = Math.Min(cr.Row + cr.RowCount, cr.SheetView.RowCount - 1);
                int c1 = Math.Max(cr.Column - 1, 0), c2 = Math.Min(cr.Column + cr.ColumnCount, cr.SheetView.ColumnCount - 1);
                InvalidateRangeCore(new GrapeCity.CalcEngine.RangeReference(r1, c1, r2, c2), false);
            }
        }

        /// <summary>
        /// Maps a mouse point, within the given viewports, to a row origin and a column index. It
        /// reports -1 for an axis that was not hit, and -1 for both when there is no sheet or
        /// neither axis is hit.
        /// </summary>
        private void HitTestChartCell(int mouseX, int mouseY, int viewportRow, int viewportColumn, out int newRow, out int newColumn)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                newColumn = newRow = -1;
                return;
            }
            global::BandRange row = GetRowHitPane(viewportRow, mouseY, true);
            global::ColumnSegment header = this.GetColumnHitPane(viewportColumn, mouseX, true);
            global::CellSpanInfo region = GetSpanRange(viewportRow, viewportColumn, mouseX, mouseY);

            if (row != null || header != null)
            {
                if (row != null)
                {
                    newRow = row.Origin;
                }
                else
                {
                    newRow = -1;
                }
                if (header != null)
                {
                    newColumn = header.Index;
                }
                else
                {
                    newColumn = -1;
                }
            }
            else
            {
                newColumn = newRow = -1;
                return;
            }
        }

        /// <summary>
        /// Turns a point into an AnchorPoint holding a row, an offset, a column and an offset. As
        /// written, x is resolved through the row lookups and y through the column lookups. In
        /// right-to-left layout the column offset is measured from the segment's right edge.
        /// </summary>
        internal AnchorPoint GetChartAnchor(int y, int x, double scaleY = 1, double scaleX = 1, bool alignDirection = false)
        {
            SheetView sheet = GetSheetView();
            int col = FindRowViewportAt(x);
            int row = FindColumnViewportAt(y);
            global::BandRange rowInfo = FindRowPaneSegment(col, x);
            global::ColumnSegment colInfo = FindColumnPaneSegment(row, y);
            if (rowInfo != null && colInfo != null)
            {
                int topRow = rowInfo.Origin;
                int leftCol = colInfo.Index;

                double parentPixelOffset = x - rowInfo.Start;
                double pixelOffset = IsLeftToRight() ?
                    (y - colInfo.Start) : (colInfo.Start + colInfo.Width - y);

                // Snapping moves to the next row or column once the offset passes half of
                // rowInfo.Count or colInfo.Width, capped at the last index, and zeroes the
                // offsets. Example: Width 64 and offset 40 exceed 32, so leftCol advances by one.
                if (alignDirection)
                {
                    if (parentPixelOffset > rowInfo.Count / 2)
                    {
                        topRow = Math.Min(topRow + 1, sheet.RowCount - 1);
                    }
                    if (pixelOffset > colInfo.Width / 2)
                    {
                        leftCol = Math.Min(leftCol + 1, sheet.ColumnCount - 1);
                    }
                    parentPixelOffset = 0;
                    pixelOffset = 0;
                }
                else
                {
                    // Without snapping, offsets are divided by the scale factors, so a scale of 2
                    // halves them.
                    parentPixelOffset /= scaleX;
                    pixelOffset /= scaleY;
                }
                return new AnchorPoint(topRow, parentPixelOffset, leftCol, pixelOffset);
            }

            // On a chart sheet with no pane hit, the anchor is cell 0,0 with raw coordinates,
            // adjusted only by the negative part of each viewport offset through Math.Min(0, …).
            if (((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet)
            {
                double dX;
                double dY;
                GetViewportVirtualOffsets(col, row, out dX, out dY);
                return new AnchorPoint(0, x + Math.Min(0, dY), 0, y + Math.Min(0, dX));
            }

            // With no pane hit on an ordinary sheet, -1 for both row and column marks that no
            // anchor was found.
            return new AnchorPoint(-1, 0, -1, 0);
        }

        /// <summary>
        /// Whether a range of the chart indicator (category, series name or a data range) meets the
        /// visible cells.
        /// </summary>
        private static bool IndicatorIntersects(FarPoint.Win.Spread.Chart.IIndicator indicator, CellRange visible)
        {
            // A missing indicator or missing visible range counts as no intersection, which makes
            // PaintChartIndicators draw nothing.
            if (indicator == null || visible == null)
                return false;
            if (indicator.Category != null && indicator.Category.Intersects(visible))
                return true;
            if (indicator.SeriesName != null && indicator.SeriesName.Intersects(visible))
                return true;
            if (indicator.Data != null)
            {
                foreach (FarPoint.Win.Spread.Chart.SheetCellRange range in indicator.Data)
                {
                    if (range != null && range.Intersects(visible))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws indicator borders for one viewport, but only when some indicator range meets that
        /// viewport's visible cells. Non-hovered parts are drawn first and the hovered part is
        /// drawn last, inset, so it lies on top. With paintExtended set, neighbouring frozen-pane
        /// viewports are also painted.
        /// </summary>
        private void PaintChartIndicators(System.Drawing.Graphics gr, int topIndex, int leftIndex, bool paintExtended)
        {
            SheetView sheet = GetSheetView();
            // Nothing is drawn without a sheet or chart context, when HasSheetView() is true, or
            // while a modeless form is showing.
            if (sheet == null ||
                chartContext == null ||
                HasSheetView() ||
                IsModelessFormShowing)
            {
                return;
            }

            bool isRtl = IsRightToLeftLayout();
            int left = GetViewportLeftColumn(leftIndex);
            int right = GetViewportRightColumn(leftIndex);
            int top = GetViewportTopRow(topIndex);
            int bottom = GetViewportBottomRow(topIndex);

            // Just draw chart if it visible
            FarPoint.Win.Spread.Chart.SheetCellRange visibleRange = new FarPoint.Win.Spread.Chart.SheetCellRange(sheet,
                top,
                left,
                bottom - top + 1,
                right - left + 1);

            bool drawIndicator = IndicatorIntersects(this.ActiveIndicator, visibleRange);
            // The chart shape should be drawn with the skin's indicator style instead of the chart shape's default style.
            if (drawIndicator)
            {
                FarPoint.Win.Spread.Chart.SheetCellRange seriesName = this.ActiveIndicator.SeriesName;
                // A single renderer object is reused for every range, so each draw sets both
                // IsInset and Color before painting.
                global::HighlightFocusIndicatorRenderer data = spreadControl.ActiveSkin.ChartIndicatorRenderer ?? defaultIndicatorStyle;
                // The assignment sets IsInset to whether the legend is hovered; the series name is
                // drawn here only when it is not hovered.
                if (!(data.IsInset = (ChartDataIndicatorType == ChartDataIndicatorHoveringType.Legend)))
                {
                    data.Color = LegendHighlightColor;
                    PaintIndicatorRange(gr, topIndex, leftIndex, data, seriesName);
                }
                FarPoint.Win.Spread.Chart.SheetCellRange title = this.ActiveIndicator.Category;
                if (!(data.IsInset = (ChartDataIndicatorType == ChartDataIndicatorHoveringType.Title)))
                {
                    data.Color = TitleHighlightColor;
                    PaintIndicatorRange(gr, topIndex, leftIndex, data, title);
                }

                FarPoint.Win.Spread.Chart.SheetCellRange[] cellRanges = this.ActiveIndicator.Data;
                if (cellRanges != null)
                {
                    int position = -1;
                    // The loop stops at the first null entry. Colours cycle through SeriesColors
                    // by index modulo its length: with N colours, index N+1 gets colour 1.
                    for (int index = 0, length = cellRanges.GetLength(0); index < length; index++)
                    {
                        FarPoint.Win.Spread.Chart.SheetCellRange cr = cellRanges[index];
                        if (cr == null)
                        {
                            break;
                        }
                        position++;
                        if (data.IsInset = (ChartDataIndicatorType == ChartDataIndicatorHoveringType.Data && position == ActiveSeriesIndex))
                        {
                            continue;
                        }
                        data.Color = FarPoint.Win.Spread.Chart.ChartShape.SeriesColors[index % FarPoint.Win.Spread.Chart.ChartShape.SeriesColors.Length];
                        PaintIndicatorRange(gr, topIndex, leftIndex, data, cr);
                    }
                }
                // Hovered part last, inset, in its own colour. For a hovered data part,
                // cellRanges[ActiveSeriesIndex] is read directly, so the array must exist and the
                // index must be in range.
                if (ChartDataIndicatorType != ChartDataIndicatorHoveringType.None)
                {
                    data.Color = ChartDataIndicatorType == ChartDataIndicatorHoveringType.Legend ? LegendHighlightColor :
                    ChartDataIndicatorType == ChartDataIndicatorHoveringType.Title ? TitleHighlightColor : FarPoint.Win.Spread.Chart.ChartShape.SeriesColors[ActiveSeriesIndex % FarPoint.Win.Spread.Chart.ChartShape.SeriesColors.Length];
                    data.IsInset = true;
                    PaintIndicatorRange(gr, topIndex, leftIndex, data, ChartDataIndicatorType == ChartDataIndicatorHoveringType.Data ? cellRanges[ActiveSeriesIndex] :
                        ChartDataIndicatorType == ChartDataIndicatorHoveringType.Legend ? seriesName : title);
                }
            }

            // When a leading frozen viewport (-1) touches the unscrolled viewport 0, or viewport 0
            // ends where trailing frozen cells start, the next viewport is painted too. Those
            // calls pass false so the recursion stops. state counts the axes handled, and when
            // both are handled, the diagonal viewport is added.
            if (paintExtended)
            {
                int state = 0;

                if (leftIndex < 1)
                {
                    int frozenColCount = leftIndex == -1 ? sheet.FrozenColumnCount : sheet.FrozenTrailingColumnCount;
                    if (frozenColCount > 0)
                    {
                        if (leftIndex == -1 && GetViewportLeftColumn(0) == frozenColCount)
                        {
                            state++;
                            PaintChartIndicators(gr, topIndex, leftIndex + 1, false);
                        }
                        else if (leftIndex == 0 && GetViewportRightColumn(0) == sheet.ColumnCount - frozenColCount - 1)
                        {
                            state++;
                            PaintChartIndicators(gr, topIndex, leftIndex + 1, false);
                        }
                    }
                }

                if (topIndex < 1)
                {
                    int frozenRowCount = topIndex == -1 ? sheet.FrozenRowCount : sheet.FrozenTrailingRowCount;
                    if (frozenRowCount > 0)
                    {
                        if (topIndex == -1 && GetViewportTopRow(0) == frozenRowCount)
                        {
                            state++;
                            PaintChartIndicators(gr, topIndex + 1, leftIndex, false);
                        }
                        else if (topIndex == 0 && GetViewportBottomRow(0) == sheet.RowCount - frozenRowCount - 1)
                        {
                            state++;
                            PaintChartIndicators(gr, topIndex + 1, leftIndex, false);
                        }
                    }
                }
                if (state == 2)
                {
                    PaintChartIndicators(gr, topIndex + 1, leftIndex + 1, false);
                }
            }
        }

        /// <summary>
        /// Paints one range only if it belongs to the sheet being shown and maps to a non-empty
        /// rectangle. The edge flags come out of ComputeRangeBorderFlags in left, top, right,
        /// bottom order and go to Paint in left, right, top, bottom order.
        /// </summary>
        private void PaintIndicatorRange(System.Drawing.Graphics gr, int startRow, int startCol, global::HighlightFocusIndicatorRenderer data, FarPoint.Win.Spread.Chart.SheetCellRange dr)
        {
            if (dr != null && dr.SheetView == GetSheetView())
            {
                var range = GetRangeRectangle(startRow, startCol, dr);
                if (!range.IsEmpty)
                {
                    bool isLeft, isTop, isRight, isBottom;
                    ComputeRangeBorderFlags(data, startRow, startCol, dr, out isLeft, out isTop, out isRight, out isBottom);
                    data.Paint(gr, range.Left, range.Top, range.Width, range.Height, isLeft, isRight, isTop, isBottom);
                }
            }
        }
        #endregion
        #region Group
        #region Properties
        /// <summary>
        /// False when there is no active sheet.
        /// </summary>
        private bool ColumnFooterVisible
        {
            get
            {
                SheetView activeSheet = GetSheetView();
                return activeSheet != null && activeSheet.ColumnFooterVisible;
            }
        }

        /// <summary>
        /// Null when there is no active sheet, so callers must check it.
        /// </summary>
        private GroupBarInfo GroupBarInfo
        {
            get
            {
                SheetView sheet = GetSheetView();
                if (sheet != null)
                {
                    return sheet.GroupBarInfo;
                }
                return null;
            }
        }
        /// <summary>
        /// The text is resolved in order: the sheet's GroupBarInfo text when that text should be
        /// serialized, then the custom text, then a resource string chosen by AllowColumnMove.
        /// Setting null restores the fallbacks.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GroupBarText
        {
            get
            {
                if (this.GroupBarInfo != null && this.GroupBarInfo.ShouldSerializeText())
                {
                    return this.GroupBarInfo.Text;
                }
                if (customGroupBarText != null)
                {
                    return customGroupBarText;
                }
                if (!spreadControl.AllowColumnMove)
                {
                    return global::SpreadResources.ResourceStrings2.GetString("GroupBarText2");
                }
                return global::SpreadResources.ResourceStrings2.GetString("GroupBarText");
            }
            set
            {
                customGroupBarText = value;
            }
        }
        
        /// <summary>
        /// Custom text equal to either built-in resource string is not serialized, so only a real
        /// override is persisted.
        /// </summary>
        internal bool ShouldSerializeGroupBarText()
        {
            return (customGroupBarText != null) &&
                !customGroupBarText.Equals(global::SpreadResources.ResourceStrings2.GetString("GroupBarText2")) &&
                !customGroupBarText.Equals(global::SpreadResources.ResourceStrings2.GetString("GroupBarText"));
        }
        
        /// <summary>
        /// The raw custom text, null when unset, without the fallbacks GroupBarText applies.
        /// </summary>
        internal string GroupBarTextInternal
        {
            get
            {
                return customGroupBarText;
            }
        }
        
        private GroupInfoCollection GroupInfos
        {
            get
            {
                SheetView activeSheet = GetSheetView();
                if (activeSheet != null)
                {
                    return activeSheet.GroupInfos;
                }
                return null;
            }
        }
        
        /// <summary>
        /// False for a view that has a Parent. Otherwise it is true only when the active sheet is
        /// not lastSheetView and that sheet's GroupBarVisible is set.
        /// </summary>
        private bool GroupBarVisible
        {
            get
            {
                if (this.Parent != null)
                {
                    return false;
                }
                SheetView sheet = GetSheetView();
                return sheet != lastSheetView && sheet.GroupBarVisible;
            }
        }
        
        /// <summary>
        /// Returns the larger of the sheet's scaled GroupBarHeight and a minimum set by the sort
        /// depth. The minimum is the scaled indent times (entries - 1) plus 40 scaled pixels.
        /// Example: at scale 1, an indent of 15 and 3 sort entries give 15*2+40 = 70, which beats a
        /// bar height of 50. The result is 0 with no sheet.
        /// </summary>
        private int GroupBarHeight
        {
            get
            {
                SheetView activeSheet = GetSheetView();
                if (activeSheet != null)
                {
                    int minHeight = 0;
                    FarPoint.Win.Spread.Model.IGroupSupport arIGroupSupportDataModel = activeSheet.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
                    if (arIGroupSupportDataModel != null && arIGroupSupportDataModel.SortInfo != null && arIGroupSupportDataModel.SortInfo.Length > 0)
                    {
                        minHeight = (GroupVerticalIndent * (arIGroupSupportDataModel.SortInfo.Length - 1)) + (int)(40 * ControlScaleDimension);
                    }
                    return Math.Max(minHeight, (int)(activeSheet.GroupBarHeight * ControlScaleDimension));
                }
                return 0;
            }
        }
        
        /// <summary>
        /// 0 when there is no active sheet.
        /// </summary>
        private int GroupMaximumLevel
        {
            get
            {
                SheetView activeSheet = GetSheetView();
                if (activeSheet != null)
                {
                    return activeSheet.GroupMaximumLevel;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Scaled by ControlScaleDimension and truncated to an int; 0 with no sheet. GroupBarHeight
        /// relies on it being already scaled.
        /// </summary>
        private int GroupVerticalIndent
        {
            get
            {
                SheetView activeSheet = GetSheetView();
                if (activeSheet != null)
                {
                    return (int)(activeSheet.GroupVerticalIndent * ControlScaleDimension);
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Color.Empty when there is no active sheet.
        /// </summary>
        private System.Drawing.Color GroupBarBackColor
        {
            get
            {
                SheetView activeSheet = GetSheetView();
                if (activeSheet != null)
                {
                    return activeSheet.GroupBarBackColor;
                }
                return System.Drawing.Color.Empty;
            }
        }
        #endregion
        
        /// <summary>
        /// Picks the GroupInfo for a group's nesting depth, where the top group is level 0 and each
        /// Parent adds one. Levels past the end reuse the last entry, and an empty or null
        /// collection yields defaultGroupInfo. Example: with 2 entries and a depth of 3, the result
        /// is infos[1].
        /// </summary>
        internal GroupInfo GetGroupInfoForGroup(FarPoint.Win.Spread.Model.Group group, SheetView sheet)
        {
            GroupInfoCollection infos = sheet.GroupInfos;
            if (infos == null || infos.Count == 0)
            {
                return defaultGroupInfo;
            }

            int level = 0;
            FarPoint.Win.Spread.Model.Group topGroup = group;
            while (topGroup.Parent != null)
            {
                topGroup = topGroup.Parent;
                level++; 
            }

            if (level < infos.Count)
            {
                return infos[level];
            }
            return infos[(infos.Count - 1)];
        }

        /// <summary>
        /// Paints one group-bar cell to a Graphics or, when pdf is set, to PDF. It merges the
        /// group's appearance, picks the expand button image, draws one indent strip for each
        /// ancestor, and paints the header in the rest of the cell. A border follows when the group
        /// has one. A zero or negative size draws nothing.
        /// </summary>
        internal void PaintGroupBarCell(FarPoint.PDF.PdfGraphics pdf, System.Drawing.Graphics graphics, int left, int top, int width, int height, Appearance appearance, FarPoint.Win.Spread.Model.Group group, object info, float zoomFactor, SheetView sheet, bool preview, bool printing)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }

            // The incoming font is kept so it can be restored if merging the group's appearance
            // leaves Font null.
            Font parentFont = appearance.Font;
            GroupInfo groupInfo = GetGroupInfoForGroup(group, sheet);
            groupInfo.GetAppearance(appearance);
            if (appearance.Font == null)
            {
                appearance.Font = parentFont;
            }

            // In preview the cell is centred vertically on a transparent background. The picture
            // goes left of the text unless the text is right-aligned, and General alignment
            // becomes Left.
            if (preview)
            {
                appearance.VerticalAlignment = CellVerticalAlignment.Center;
                appearance.BackColor = Color.Transparent;
                if (appearance.HorizontalAlignment != CellHorizontalAlignment.Right)
                {
                    columnHeaderRenderer.TextAlign = ButtonTextAlign.TextRightPictLeft;
                }
                else
                {
                    columnHeaderRenderer.TextAlign = ButtonTextAlign.TextLeftPictRight;
                }
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                {
                    appearance.HorizontalAlignment = CellHorizontalAlignment.Left;
                }
            }

            // Button image index 2 stands for an expanded group and 0 for a collapsed one.
            int buttonType;
            if (group.Expanded)
            {
                buttonType = 2;
            }
            else
            {
                buttonType = 0;
            }
            // PDF output uses the cached image, the screen uses one scaled to the zoom, and
            // printing uses scale 1. If no image is found, the indicator bitmaps are rebuilt and
            // the image is fetched again.
            Image buttonImage = (pdf != null) ? GetCachedImage(buttonType) : GetImageForScale(buttonType, (printing ? 1f : this.spreadControl.EffectiveZoomFactor));
            if (buttonImage == null)
            {
                StyleInfo info2 = new StyleInfo();
                UpdateIndicatorBitmaps(info2);
                buttonImage = this.GetImage(buttonType);
            }
            columnHeaderRenderer.Picture = buttonImage;

            // The total indent is the sum of the Indent of every ancestor's GroupInfo, looked up
            // against GetSheetView(). Example: ancestors with indents 10 and 8 give 18.
            int indent = 0;
            Model.Group parentGroup = group.Parent;
            while (parentGroup != null)
            {
                GroupInfo parentInfo = GetGroupInfoForGroup(parentGroup, GetSheetView());
                indent += parentInfo.Indent;
                parentGroup = parentGroup.Parent;
            }
            // Strips are drawn from the nearest ancestor outward: each fills the Indent pixels
            // just before ypos, and then ypos drops by that Indent. Example: parent indent 8 and
            // grandparent indent 10 give the parent x 10-18 and the grandparent x 0-10 from the
            // left. Right-to-left mirrors this from the cell's right edge.
            int ypos = indent;
            parentGroup = group.Parent;
            while (parentGroup != null)
            {
                GroupInfo parentInfo = GetGroupInfoForGroup(parentGroup, GetSheetView());
                var brush = new System.Drawing.SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(parentInfo.IndentColor) : parentInfo.IndentColor);
                if (IsLeftToRight())
                {
                    if (pdf != null)
                    {
                        pdf.FillRectangle(brush, left + ypos - parentInfo.Indent, top, parentInfo.Indent, height);
                    }
                    else
                    {
                        System.Drawing.Rectangle rectangle = new Rectangle(left + ypos - parentInfo.Indent, top, parentInfo.Indent, height);
                        // On screen, left-to-right strips are clipped to the clip bounds, and
                        // empty results are skipped.
                        if (graphics.Clip != null)
                        {
                            rectangle.Intersect(Rectangle.Round(graphics.ClipBounds));
                        }
                        if (!rectangle.IsEmpty)
                        {
                            graphics.FillRectangle(brush, rectangle);
                        }
                    }
                }
                else
                {
                    if (pdf != null)
                    {
                        pdf.FillRectangle(brush, left + width - ypos, top, parentInfo.Indent, height);
                    }
                    else
                    {
                        graphics.FillRectangle(brush, left + width - ypos, top, parentInfo.Indent, height);
                    }
                }
                // One brush is created and disposed per ancestor.
                brush.Dispose();
                ypos -= parentInfo.Indent;
                parentGroup = parentGroup.Parent;
            }
            // Visual styles are off while the header renderer paints and restored afterwards. When
            // the screen scale differs from the zoom, fonts are backed up before the scale is set
            // and restored after the paint.
            VisualStyles visualStyles = appearance.VisualStyles;
            appearance.VisualStyles = VisualStyles.Off;
            bool suspendVisualStyle = !printing && ScaleDimensionX != this.ZoomFactor;
            appearance.ScaleDimensionX = printing ? 1.0f : spreadControl.EffectiveZoomFactor;
            if (suspendVisualStyle)
            {
                appearance.BackupFonts();
            }
            // The header fills the cell minus the indent: to the right of the strips in
            // left-to-right layout, and to their left otherwise.
            if (IsLeftToRight())
            {
                if (pdf != null)
                {
                    columnHeaderRenderer.PaintCell(pdf, new RectangleF(left + indent, top, width - indent, height), appearance, info, false, false, zoomFactor);
                }
                else
                {
                    columnHeaderRenderer.PaintCell(graphics, new Rectangle(left + indent, top, width - indent, height), appearance, info, false, false, zoomFactor);
                }
            }
            else
            {
                if (pdf != null)
                {
                    columnHeaderRenderer.PaintCell(pdf, new RectangleF(left, top, width - indent, height), appearance, info, false, false, zoomFactor);
                }
                else
                {
                    columnHeaderRenderer.PaintCell(graphics, new Rectangle(left, top, width - indent, height), appearance, info, false, false, zoomFactor);
                }
            }

            if (suspendVisualStyle)
            {
                appearance.RestoreFonts();
            }
            appearance.VisualStyles = visualStyles;

            // Groups without a border finish after the header.
            IBorder border = groupInfo.Border;
            if (border == null)
            {
                return;
            }
            // For grayscale output, GetBorderGrayscale is called before the border is painted and
            // again afterwards with the value it returned, bracketing the paint.
            bool isGray = false;
            if (appearance.IsGrayscale)
            {
                isGray = GetBorderGrayscale(border, appearance.IsGrayscale);
            }
            if (IsLeftToRight())
            {
                if (pdf != null && border is IBorder3 && pdf != null)
                {
                    ((IBorder3)border).Paint(new PdfBorderGraphics(pdf), (float)left + indent, (float)top, (float)width - indent, (float)height, false);
                }
                // Keep printing and PDF comparable: group bar borders are painted on screen only when not previewing
                if (!preview)
                {
                    border.Paint(graphics, left + indent, top, width - indent, height);
                }
            }
            else
            {
                if (pdf != null && border is IBorder3 && pdf != null)
                {
                    ((IBorder3)border).Paint(new PdfBorderGraphics(pdf), (float)left, (float)top, (float)width - indent, (float)height, true);
                }
                // Keep printing and PDF comparable: group bar borders are painted on screen only when not previewing
                if (!preview)
                {
                    border.Paint(graphics, left, top, width - indent, height);
                }
            }
            if (appearance.IsGrayscale)
            {
                GetBorderGrayscale(border, isGray);
            }
        }
        /// <summary>
        /// Start offsets are 5 and 10 logical pixels scaled and truncated; at scale 1.5 they become
        /// 7 and 15.
        /// </summary>
        private int GroupBarStartColumnOffsetX
        {
            get { return (int)(5 * ControlScaleDimension); }
        }
        private int GroupBarStartColumnOffsetY
        {
            get { return (int)(10 * ControlScaleDimension); }
        }
        #endregion
    }
}
