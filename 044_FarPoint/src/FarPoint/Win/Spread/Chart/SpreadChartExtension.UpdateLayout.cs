/*
 * Keeps a sheet's charts in step with changes to its cells. UpdateLayout walks every series in
 * each plot area, handling each child of a composite series on its own. For each series whose data
 * source has a sheet range that meets the changed block, it recomputes visibility from hidden rows
 * and columns through ResolveSeriesVisibility and fires a data-changed notification. Label areas
 * bound to a data field get the same intersection test. ResolveSeriesVisibility sets a shared ref
 * flag whenever a field's Visible flips, and UpdateLayout redraws the chart only when that flag
 * and refreshData are both set. The other members bind series and label fields to a RalraNo, build
 * series from selections, and walk the plot-area tree.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Chart
{
    public partial class SpreadChartExtension
    {
        private SizeF defaultSize = new SizeF(0.8f, 0.82f);
        private PointF defaultOffset = new PointF(0.1f, 0.05f);

        /// <summary>
        /// Decides whether a series should be drawn given the hidden rows and columns of sheetView,
        /// and updates each data field's Visible flag along the way. A field counts as having rows
        /// (or columns) when any of its ranges on this sheet contains at least one row with
        /// non-zero height (or column with non-zero width). layoutChanged is only ever set to true
        /// here, never reset, so the caller can pass one flag through many series.
        /// </summary>
        private bool ResolveSeriesVisibility(FarPoint.Win.Spread.Chart.SpreadChart chart, SheetView sheetView, FarPoint.Win.Chart.Series series, int row, int column, int rowCount, int columnCount, ref bool layoutChanged)
        {
            bool isVisible = false;

            bool seriesRows = false;
            bool seriesColumns = false;

            SeriesDataSource seriesDataSource = Instance.CreateSeriesDataSource(series, chart);

            // A row of -1 stands for the whole axis, so it is widened to start 0 and the sheet's
            // full row count; the column case below works the same way.
            if (row == -1)
            {
                row = 0;
                rowCount = sheetView.RowCount;
            }

            if (column == -1)
            {
                column = 0;
                columnCount = sheetView.ColumnCount;
            }

            // Each field is judged on its own segments; the series-level flags below only gather
            // what the fields found.
            foreach (SeriesDataField dataField in seriesDataSource.Data)
            {
                if (dataField != null && dataField.Segments != null)
                {
                    bool hasRows = false;
                    bool hasColumns = false;
                    bool hasSheetCellRange = false;
                    foreach (ISegmentData segmentData in dataField.Segments)
                    {
                        // An array segment holds literal values that no hidden row or column can
                        // hide, so the field counts as visible on both axes and its remaining
                        // segments are not inspected.
                        if (segmentData is ArraySegmentData)
                        {
                            hasColumns = hasRows = true;
                            break;
                        }
                        else if (segmentData is SheetCellRange)
                        {
                            // check visible
                            SheetCellRange scr = (SheetCellRange)segmentData;

                            scr = scr.ToReference();

                            // Ranges on other sheets are skipped entirely: they neither set
                            // hasSheetCellRange nor add rows or columns, so a field made only of
                            // such ranges keeps its current Visible flag.
                            if (scr.SheetView == sheetView)
                            {
                                hasSheetCellRange = true;

                                int scrColumn = scr.Column;
                                // The end bound is exclusive: a range at column 2 with ColumnCount
                                // 3 scans columns 2, 3 and 4.
                                int scrColumnCount = scr.Column + scr.ColumnCount;

                                for (; scrColumn < scrColumnCount; scrColumn++)
                                {
                                    // A width of 0 is how a hidden column shows up here; finding
                                    // one non-zero column is enough to stop the scan.
                                    if (sheetView.GetColumnWidth(scrColumn) > 0)
                                    {
                                        hasColumns = true;
                                        break;
                                    }
                                }

                                int scrRow = scr.Row;
                                int scrRowCount = scr.Row + scr.RowCount;

                                for (; scrRow < scrRowCount; scrRow++)
                                {
                                    if (sheetView.GetRowHeight(scrRow) > 0)
                                    {
                                        hasRows = true;
                                        break;
                                    }
                                }

                                // if cellrange is visible, no need to check other
                                // segment
                                if (hasRows && hasColumns)
                                {
                                    // Once both axes are known to be visible, later segments
                                    // cannot change the outcome, so the scan ends early.
                                    break;
                                }
                            }
                        }
                    }

                    // dataField visible setting should be changed.
                    if (hasSheetCellRange && dataField.Visible != (hasRows && hasColumns))
                    {
                        // Only fields with at least one range on this sheet are toggled. For
                        // example, a field with Visible true whose rows all have height 0 ends
                        // with hasRows false, so Visible flips to false and the caller is told the
                        // layout changed.
                        layoutChanged = true;
                        dataField.Visible = !dataField.Visible;
                    }

                    // OR-ing means a single field with a visible row is enough for the series to
                    // count as having rows.
                    seriesRows |= hasRows;
                    seriesColumns |= hasColumns;
                }
            }

            // seriesRows and seriesColumns hold what any of the fields found. When
            // there are several fields and the first one is hidden, the whole series counts as
            // hidden no matter what later fields found.
            if (seriesDataSource.Data.Count > 1 && !seriesDataSource.Data[0].Visible)
            {
                seriesColumns = seriesRows = false;
            }

            // With ShowHiddenData the series' own Visible flag decides alone; otherwise it also
            // needs a visible row and column. A series with no fields or no segments therefore
            // ends up hidden unless ShowHiddenData is set.
            isVisible = seriesDataSource.DataSetting != null && seriesDataSource.DataSetting.ShowHiddenData ? series.Visible : series.Visible && seriesRows && seriesColumns;

            return isVisible;
        }

        /// <summary>
        /// Reacts to a change in the block given by row, column, rowCount and columnCount on
        /// sheetView. It does nothing while the sheet is loading, while chart data-source updates
        /// are stopped, or when the chart has no model.
        /// </summary>
        public void UpdateLayout(SpreadChart chart, SheetView sheetView, int row, int column, int rowCount, int columnCount, bool refreshData, bool forceRefresh)
        {
            if (sheetView.chartDataSourceUpdateStopped || chart.Model == null || sheetView.isLoading)
            {
                return;
            }

            bool changed = false;

            SpreadChartExtension instance = Instance;

            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas)
            {
                foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
                {
                    if (series is ICompositeSeries)
                    {
                        ICompositeSeries cs = (ICompositeSeries)series;

                        // Each child of a composite series gets its own data source and checks;
                        // the composite series itself is never tested.
                        foreach (var sub in cs.Series)
                        {
                            SeriesDataSource seriesDataSource = instance.CreateSeriesDataSource(sub, chart);

                            if (seriesDataSource != null && instance.IntersectWith(seriesDataSource, sheetView, row, column, rowCount, columnCount))
                            {
                                // When forceRefresh is set, the short-circuit skips
                                // ResolveSeriesVisibility, so field Visible flags and changed are
                                // left untouched. Otherwise the event fires only for a visible
                                // series with refreshData set, so the argument passed to
                                // FireDataChanged is true in every case that reaches it.
                                if (forceRefresh || (instance.ResolveSeriesVisibility(chart, sheetView, sub, row, column, rowCount, columnCount, ref changed) && refreshData))
                                {
                                    seriesDataSource.FireDataChanged(forceRefresh || refreshData);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same steps as for composite children, applied to a plain series.
                        SeriesDataSource seriesDataSource = instance.CreateSeriesDataSource(series, chart);

                        if (seriesDataSource != null && instance.IntersectWith(seriesDataSource, sheetView, row, column, rowCount, columnCount))
                        {
                            if (forceRefresh || (instance.ResolveSeriesVisibility(chart, sheetView, series, row, column, rowCount, columnCount, ref changed) && refreshData))
                            {
                                seriesDataSource.FireDataChanged(forceRefresh || refreshData);
                            }
                        }
                    }
                }
            }

            foreach (FarPoint.Win.Chart.LabelArea labelArea in chart.Model.LabelAreas)
            {
                if (labelArea.TextDataSource is SeriesDataField)
                {
                    SeriesDataField sdf = (SeriesDataField)labelArea.TextDataSource;

                    // The label's single field is wrapped in a throwaway SeriesDataSource so that
                    // IntersectWith can apply the same range test used for series.
                    SeriesDataSource temp = new SeriesDataSource(sdf.DataSetting, null, null, new SeriesDataField[] { sdf });

                    if (instance.IntersectWith(temp, sheetView, row, column, rowCount, columnCount))
                    {
                        // Label text is not run through the hidden row and column check, so it
                        // only gets the notification.
                        temp.FireDataChanged(refreshData || forceRefresh);
                    }
                }
            }

            // changed is only set by ResolveSeriesVisibility, so forceRefresh on its own never
            // leads to RefreshChart here.
            if (refreshData && changed)
            {
                chart.RefreshChart();
            }
        }

        /// <summary>
        /// Convenience overload that never forces a refresh.
        /// </summary>
        public void UpdateLayout(SpreadChart chart, SheetView sheetView, int row, int column, int rowCount, int columnCount, bool refreshData)
        {
            Instance.UpdateLayout(chart, sheetView, row, column, rowCount, columnCount, refreshData, false);
        }

        /// <summary>
        /// Returns true as soon as any SheetCellRange on sheetView meets the block. It checks the
        /// category first, then the series name, then each data field in order, and returns false
        /// when none match. Segments that are not sheet ranges, and ranges on other sheets, never
        /// count.
        /// </summary>
        public bool IntersectWith(SeriesDataSource dataSource, SheetView sheetView, int row, int column, int rowCount, int columnCount)
        {
            SheetCellRange range = null;

            if (dataSource.Category != null && dataSource.Category.Segments != null)
            {
                foreach (ISegmentData segmentData in dataSource.Category.Segments)
                {
                    if (segmentData is SheetCellRange)
                    {
                        range = (SheetCellRange)segmentData;

                        if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                        {
                            return true;
                        }
                    }
                }
            }

            if (dataSource.SeriesName != null && dataSource.SeriesName.Segments != null)
            {
                foreach (ISegmentData segmentData in dataSource.SeriesName.Segments)
                {
                    if (segmentData is SheetCellRange)
                    {
                        range = (SheetCellRange)segmentData;

                        if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                        {
                            return true;
                        }
                    }
                }
            }

            foreach (var sdf in dataSource.Data)
            {
                if (sdf != null && sdf.Segments != null)
                {
                    foreach (ISegmentData segmentData in sdf.Segments)
                    {
                        if (segmentData is SheetCellRange)
                        {
                            range = (SheetCellRange)segmentData;

                            if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Binds the model with replace set to true, then gives every series whose data source has
        /// no DataSetting the chart's own DataSetting.
        /// </summary>
        public void FindSheetViewForSheetCellRanges(SpreadChart chart, RalraNo preferSpread)
        {
            FindSheetViewForSheetCellRanges(chart.Model, preferSpread);
            foreach (var series in chart.SeriesContainsData)
            {
                SeriesDataSource dataSource = CreateSeriesDataSource(series, chart);

                if (dataSource != null && dataSource.DataSetting == null)
                {
                    dataSource.DataSetting = chart.DataSetting;
                }
            }
        }

        /// <summary>
        /// Binding through this overload always replaces existing bindings.
        /// </summary>
        public bool FindSheetViewForSheetCellRanges(FarPoint.Win.Chart.ChartModel chartModel, RalraNo preferSpread)
        {
            return FindSheetViewForSheetCellRanges(chartModel, preferSpread, true);
        }

        /// <summary>
        /// Returns false at once when either argument is null. Otherwise returns true when any
        /// series binding or label field was assigned. With replace false, label fields that
        /// already have a RalraNo keep it.
        /// </summary>
        public bool FindSheetViewForSheetCellRanges(FarPoint.Win.Chart.ChartModel chartModel, RalraNo preferSpread, bool replace)
        {
            if (preferSpread == null || chartModel == null)
            {
                return false;
            }

            bool result = false;

            SpreadChartExtension instance = Instance;

            foreach (FarPoint.Win.Chart.PlotArea plotArea in chartModel.PlotAreas)
            {
                foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
                {
                    if (series is ICompositeSeries)
                    {
                        foreach (var item in ((ICompositeSeries)series).Series)
                        {
                            // The result is OR-ed, so one successful binding makes the whole call
                            // return true while every child is still visited.
                            result |= instance.BindSeriesToSpread(item, preferSpread, replace);
                        }
                    }
                    else
                    {
                        result |= instance.BindSeriesToSpread(series, preferSpread, replace);
                    }
                }
            }

            foreach (FarPoint.Win.Chart.LabelArea labelArea in chartModel.LabelAreas)
            {
                if (labelArea.TextDataSource is SeriesDataField)
                {
                    SeriesDataField sdf = (SeriesDataField)labelArea.TextDataSource;
                    if (sdf.Spread == null || replace)
                    {
                        sdf.Spread = preferSpread;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the PlotArea that holds the series directly or, for a non-composite series, the
        /// composite series that contains it; returns null when neither is found. Plot areas are
        /// searched in order, so a match in an earlier plot area wins.
        /// </summary>
        public object GetSeriesContainer(ChartModel model, Series series)
        {
            foreach (PlotArea plotArea in model.PlotAreas)
            {
                if (plotArea.Series.Contains(series))
                {
                    return plotArea;
                }

                if (!(series is ICompositeSeries))
                {
                    foreach (Series item in plotArea.Series)
                    {
                        if (item is ICompositeSeries && ((ICompositeSeries)item).Series.Contains(series))
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the chart's series from the selections starting at startSelectionIndex. It does
        /// nothing when the model has no series or no selections remain from that index.
        /// </summary>
        internal void UpdateChartFromCellRanges(FarPoint.Win.Spread.Chart.SpreadChart chart, SheetView sheetView, CellRange range, CellRange[] selections, int startSelectionIndex = 0)
        {
            if (GetSeriesCount(chart.Model) > 0)
            {
                int count = selections.Length - startSelectionIndex;
                if (count < 1)
                {
                    return;
                }
                //since data settings trims the ranges, the data settings range
                //has to be shifted accordingly inside of the others.
                CellRange[] shiftedSelections = new CellRange[count];

                for (int i = startSelectionIndex; i < selections.Length; i++)
                {
                    int row = selections[i].Row;
                    int column = selections[i].Column;
                    int rowCount = selections[i].RowCount;
                    int columnCount = selections[i].ColumnCount;

                    // A selection that spans a whole axis is marked -1 before trimming; on a
                    // 100-row sheet, a selection at row 0 with 100 rows becomes row -1.
                    if (row == 0 && rowCount == sheetView.RowCount)
                    {
                        row = -1;
                    }

                    if (column == 0 && columnCount == sheetView.ColumnCount)
                    {
                        column = -1;
                    }

                    TrimCellRange(sheetView, ref row, ref column, ref rowCount, ref columnCount);

                    // Results are stored from index 0 in shiftedSelections, whatever
                    // startSelectionIndex is.
                    shiftedSelections[i - startSelectionIndex] = new CellRange(row, column, rowCount, columnCount);
                }

                //do not allow multiple bound cell ranges
                if (HasChartExSeries(chart))
                {
                    foreach (var sel in shiftedSelections)
                    {
                        // For charts where HasChartExSeries is true, every trimmed selection must
                        // match range in both Row and RowCount; a single mismatch abandons the
                        // update before any series is generated.
                        if ((sel.Row != range.Row) || (sel.RowCount != range.RowCount))
                        {
                            return;
                        }
                    }
                }

                GenerateChartFromMultipleCellRange(chart, sheetView, shiftedSelections);

                // Names are generated after the series have been rebuilt from the trimmed
                // selections.
                GenerateSeriesNames(chart);
            }
            return;
        }

        /// <summary>
        /// Holds one shared SpreadChartExtension in a static readonly field, which the runtime
        /// initializes once and in a thread-safe way.
        /// </summary>
        private class InstanceHolder
        {
            public static readonly SpreadChartExtension Default = new SpreadChartExtension();
        }

        /// <summary>
        /// Lazily yields each series in plot-area order, replacing a composite series with its
        /// direct children, one level deep. A null model yields nothing.
        /// </summary>
        public IEnumerable<Series> GetAllSeries(ChartModel model)
        {
            if (model != null)
            {
                foreach (PlotArea plotArea in model.PlotAreas)
                {
                    foreach (Series series in plotArea.Series)
                    {
                        if (series is ICompositeSeries)
                        {
                            foreach (Series child in ((ICompositeSeries)series).Series)
                            {
                                yield return child;
                            }
                        }
                        else
                        {
                            yield return series;
                        }
                    }
                }
            }

            yield break;
        }
    }
}
