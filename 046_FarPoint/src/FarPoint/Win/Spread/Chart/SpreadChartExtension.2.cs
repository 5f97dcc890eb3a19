using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    ///     Provides extra functions need by Spread to manage Spread.Chart
    ///     components.
    /// </summary>
    public partial class SpreadChartExtension
    {
        #region Fields

        /// <summary>
        /// Nested holder so the shared instance is created on first use.
        /// </summary>
        private class InstanceHolder
        {
            public static readonly SpreadChartExtension SharedInstance = new SpreadChartExtension();
        }

        /// <summary>
        /// Gets the shared instance.
        /// </summary>
        public static SpreadChartExtension Instance
        {
            get { return InstanceHolder.SharedInstance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Default chart size and position as fractions of the available area, so a 0.1 offset plus
        /// a 0.8 width leaves 0.1 on each side.
        /// </summary>
        private SizeF DefaultRelativeSize = new SizeF(0.8f, 0.82f);
        private PointF DefaultRelativeLocation = new PointF(0.1f, 0.05f);

        #endregion

        #region Internal Methods

        #region AllSeries
        private IEnumerable<Series> AllSeries(ChartModel chartModel)
        {
            if (chartModel == null)
                yield break;

            foreach (PlotArea plotArea in chartModel.PlotAreas)
            {
                foreach (Series series in plotArea.Series)
                {
                    if (series is ICompositeSeries)
                    {
                        foreach (Series innerSeries in ((ICompositeSeries)series).Series)
                            yield return innerSeries;
                    }
                    else
                        yield return series;
                }
            } //end of foreach
        }

        private IEnumerable<Series> AllSeriesWithComposites(ChartModel chartModel)
        {
            if (chartModel == null)
                yield break;

            foreach (PlotArea plotArea in chartModel.PlotAreas)
            {
                foreach (Series series in plotArea.Series)
                {
                    yield return series;
                    if (series is ICompositeSeries)
                    {
                        foreach (Series innerSeries in ((ICompositeSeries)series).Series)
                            yield return innerSeries;
                    }
                }
            }
        }
        #endregion AllSeries
        #endregion //Internal Methods

        #region Private Methods
        /// <summary>
        /// Computes whether a series should be drawn given hidden rows and columns, and toggles
        /// each data field's Visible to match. flag1 means at least one referenced row has a height
        /// above zero, and flag2 means at least one referenced column has a width above zero. Sets
        /// needRecalculateModel when any field's visibility changed.
        /// </summary>
        private bool ComputeSeriesVisibility(SpreadChart chart, SheetView sheetView, Series series, int row, int column, int rowCount, int columnCount, ref bool needRecalculateModel)
        {
            bool flag = false;
            bool flag1 = false;
            bool flag2 = false;
            SeriesDataSource dataSource = Instance.CreateSeriesDataSource(series, chart);
            // A row or column of -1 stands for the whole sheet, so it is widened to 0 and the full
            // count before use.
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
            bool flag3 = false;
            foreach (SeriesDataField field in dataSource.Data)
            {
                if (field != null && field.Segments != null)
                {
                    foreach (ISegmentData seg in field.Segments)
                    {
                        // Array data does not live in cells and cannot be hidden, so it counts as
                        // visible on both axes.
                        if (seg is ArraySegmentData)
                        {
                            flag1 = flag2 = true;
                            break;
                        }
                        else if (seg is SheetCellRange)
                        {
                            SheetCellRange range = null;
                            range = ((SheetCellRange)(seg)).ToReference();
                            // Only ranges on this sheet decide visibility. Ranges on other sheets
                            // leave flag3 false, so the field's Visible is left alone.
                            if (range.SheetView == sheetView)
                            {
                                flag3 = true;
                                for (int col = range.Column, endCol = range.Column + range.ColumnCount; col < endCol; col++)
                                {

                                    if (sheetView.GetColumnWidth(col) > 0)
                                    {
                                        flag2 = true;
                                        break;
                                    }
                                }
                                for (int r = range.Row; r < range.Row + range.RowCount; r++)
                                {
                                    if (sheetView.GetRowHeight(r) > 0)
                                    {
                                        flag1 = true;
                                        break;
                                    }
                                }
                                // Once both a visible row and a visible column are found, the
                                // remaining segments cannot change the result.
                                if (flag1 && flag2)
                                    break;
                            }
                        }
                    }
                    // flag1 and flag2 are not reset per field, so a visible row or column found
                    // for an earlier field still counts for later ones.
                    if (flag3 && field.Visible != (flag1 && flag2))
                    {
                        needRecalculateModel = true;
                        field.Visible = !field.Visible;
                    }
                }
            }
            // With several data fields, a hidden first field hides the whole series.
            if (dataSource.Data.Count > 1 && !dataSource.Data[0].Visible)
                flag2 = flag1 = false;
            // When the data setting shows hidden data, only series.Visible matters. Otherwise the
            // series must also reach a visible row and a visible column.
            flag = series.Visible && (dataSource.DataSetting == null || !dataSource.DataSetting.ShowHiddenData) ? flag1 && flag2 : series.Visible;

            return flag;
        }

        #endregion //Private Methods

        #region Public Methods

        #region Functionality Methods

        /// <summary>
        ///     Updates the layout of the underlying <see cref="T:FarPoint.Win.Chart.ChartModel" /> instance
        ///     according to a specified range of sheet cells.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         The <see cref="T:FarPoint.Win.Spread.Chart.SpreadChart" /> keeps track of the changes of the related cells.
        ///         Call this method if this SpreadChart needs to be refreshed anyway.
        ///     </para>
        /// </remarks>
        /// <param name="chart">The SpreadChart object to be updated. </param>
        /// <param name="sheetView">The SheetView object that has been updated. </param>
        /// <param name="row">The beginning row index of the range of sheet cells. </param>
        /// <param name="column">The beginning column index of the range of sheet cells. </param>
        /// <param name="rowCount">The number of the rows of the range of sheet cells. </param>
        /// <param name="columnCount">The number of the columns of the range of sheet cells. </param>
        /// <param name="refreshData">Whether refresh the all cell data of the chart. </param>
        /// <param name="forceRefresh">Whether force refresh the whole chart. </param>
        public void UpdateLayout(SpreadChart chart, SheetView sheetView, int row, int column, int rowCount, int columnCount,
                                 bool refreshData, bool forceRefresh)
        {
            // Skips all work while updates are suspended or the sheet is loading, because ranges
            // may not be valid then.
            if (sheetView.chartDataSourceUpdateStopped || chart.Model == null ||
                 sheetView.isLoading)
                return;
            bool modelRecalRequired = false;

            // Composite series are expanded so that each inner series is tested against the
            // changed region on its own.
            foreach (PlotArea plotArea in chart.Model.PlotAreas)
            {
                foreach (Series series in plotArea.Series)
                {
                    if (series is ICompositeSeries)
                    {
                        ICompositeSeries composite = (ICompositeSeries)series;
                        foreach (Series inner in composite.Series)
                        {
                            SeriesDataSource dataSource = Instance.CreateSeriesDataSource(inner, chart);
                            if (dataSource == null)
                                continue;
                            if (Instance.IntersectWith(dataSource, sheetView, row, column, rowCount, columnCount))
                            {
                                if (forceRefresh)
                                {
                                    // A forced refresh fires without recomputing visibility, so
                                    // modelRecalRequired is not set by this branch.
                                    dataSource.FireDataChanged(forceRefresh);
                                }
                                else if (Instance.ComputeSeriesVisibility(chart, sheetView, inner, row, column, rowCount, columnCount, ref modelRecalRequired)
                                         && refreshData
                                )
                                {
                                    // Fire series DataChanged event for the change of dataSource.
                                    dataSource.FireDataChanged(forceRefresh || refreshData);
                                }
                            }
                        }
                    }
                    else
                    {
                        SeriesDataSource dataSource = Instance.CreateSeriesDataSource(series, chart);
                        if (dataSource == null)
                            continue;
                        if (Instance.IntersectWith(dataSource, sheetView, row, column, rowCount, columnCount))
                        {

                            if (forceRefresh)
                            {
                                dataSource.FireDataChanged(forceRefresh);
                            }
                            else if (Instance.ComputeSeriesVisibility(chart, sheetView, series, row, column, rowCount, columnCount, ref modelRecalRequired)
                                && refreshData)
                            {
                                // Fire series DataChanged event for the change of dataSource.
                                dataSource.FireDataChanged(forceRefresh || refreshData);
                            }
                        }
                    }
                }
            }

            // Label text bound to cells is checked too, by wrapping its field in a temporary data
            // source so IntersectWith can test it.
            foreach (LabelArea label in chart.Model.LabelAreas)
            {
                if (label.TextDataSource is SeriesDataField)
                {
                    SeriesDataField dataField = (SeriesDataField)label.TextDataSource;
                    SeriesDataSource dataSource = new SeriesDataSource(
                            dataField.DataSetting,
                            null,
                            null,
                            new[] { dataField });
                    if (Instance.IntersectWith(dataSource, sheetView, row, column, rowCount, columnCount))
                        dataSource.FireDataChanged(refreshData || forceRefresh);
                }
            }

            // The model is recalculated only once, after all series have been visited, and only if
            // some field's visibility flipped.
            if (refreshData && modelRecalRequired)
                chart.CalculateModel();
        }

        /// <summary>
        ///     Updates the layout of the underlying <see cref="T:FarPoint.Win.Chart.ChartModel" /> instance
        ///     according to a specified range of sheet cells.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         The <see cref="T:FarPoint.Win.Spread.Chart.SpreadChart" /> keeps track of the changes of the related cells.
        ///         Call this method if this SpreadChart needs to be refreshed anyway.
        ///     </para>
        /// </remarks>
        /// <param name="chart">The SpreadChart object to be updated. </param>
        /// <param name="sheetView">The SheetView object that has been updated. </param>
        /// <param name="row">The beginning row index of the range of sheet cells. </param>
        /// <param name="column">The beginning column index of the range of sheet cells. </param>
        /// <param name="rowCount">The number of the rows of the range of sheet cells. </param>
        /// <param name="columnCount">The number of the columns of the range of sheet cells. </param>
        /// <param name="refreshData">Whether refresh the all cell data of the chart. </param>
        public void UpdateLayout(SpreadChart chart, SheetView sheetView, int row, int column, int rowCount, int columnCount, bool refreshData)
        {
            Instance.UpdateLayout(chart, sheetView, row, column, rowCount, columnCount, refreshData, false);
        }

        /// <summary>
        ///     Determine if a <see cref="T:FarPoint.Win.Chart.SeriesDataSource" /> instance contains cell references and 
        ///     the referencing ranges are intersecting with a specified region on a <see cref="T:FarPoint.Win.Spread.SheetView" />
        ///     instance.
        /// </summary>
        /// <param name="dataSource">The <see cref="SeriesDataSource"/> object to be tested. </param>
        /// <param name="sheetView">The <see cref="T:FarPoint.Win.Spread.SheetView" /> object specified. </param>
        /// <param name="row">The first row index of the specified region. </param>
        /// <param name="column">The first column index of the specified region. </param>
        /// <param name="rowCount">The number of rows of the specified region. </param>
        /// <param name="columnCount">The number of columns of the specified region. </param>
        /// <returns>
        ///     <b>True</b> if data source referencing cells on the specified <see cref="T:FarPoint.Win.Spread.SheetView" />
        ///     intersecting with specified region; otherwise, <b>False</b>. 
        /// </returns>
        public bool IntersectWith(SeriesDataSource dataSource, SheetView sheetView, int row, int column, int rowCount, int columnCount)
        {
            // Category, series name and data segments are each checked. The first range on this
            // sheet that overlaps the region returns true.
            SheetCellRange range = null;
            if (dataSource.Category != null && dataSource.Category.Segments != null)
            {
                foreach (ISegmentData seg in dataSource.Category.Segments)
                {
                    if (seg is SheetCellRange)
                    {
                        range = (SheetCellRange)seg;
                        if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                            return true;
                    }
                }
            }
            if (dataSource.SeriesName != null && dataSource.SeriesName.Segments != null)
            {
                foreach (ISegmentData seg in dataSource.SeriesName.Segments)
                {
                    if (seg is SheetCellRange)
                    {
                        range = (SheetCellRange)seg;
                        if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                            return true;
                    }
                }
            }
            foreach (SeriesDataField field in dataSource.Data)
            {
                if (field != null && field.Segments != null)
                {
                    foreach (ISegmentData seg in field.Segments)
                    {
                        if (seg is SheetCellRange)
                        {
                            range = (SheetCellRange)seg;
                            if (range.SheetView == sheetView && range.Intersects(row, column, rowCount, columnCount))
                                return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion //Functionality Methods
        /// <summary>
        ///     When this <see cref="SpreadChart"/> is inside a <see cref="RalraNo"/>, it should try to find cell reference
        ///     data for every <see cref="FarPoint.Win.Chart.Series"/> object, set proper <see cref="RalraNo"/>
        ///     object for them if there isn't a proper one right now. It is called when reading XML data, creating from resource, 
        ///     <see cref="SpreadChart.ChangeSpread(RalraNo)"/>, moved to other nodes and etc. 
        /// </summary>
        /// <param name="chart">The <see cref="FarPoint.Win.Spread.Chart.SpreadChart"/> to be tested. </param>
        /// <param name="preferSpread">The spread that this chart associated with. </param>
        public void FindSheetViewForSheetCellRanges(SpreadChart chart, RalraNo preferSpread)
        {
            // Links the ranges to the spread first, then gives every data source without its own
            // setting the chart's setting.
            FindSheetViewForSheetCellRanges(chart.Model, preferSpread);           

            foreach (Series series in chart.SeriesContainsData)
            {
                SeriesDataSource dataSource = CreateSeriesDataSource(series, chart);
                if (dataSource != null && dataSource.DataSetting == null)
                    dataSource.DataSetting = chart.DataSetting;
            }
        }

        /// <summary>
        /// Do <see cref="FindSheetViewForSheetCellRanges(SpreadChart, RalraNo)"/> on the <paramref name="chartModel"/>. 
        /// </summary>
        /// <param name="chartModel">Model to be processed.</param>
        /// <param name="preferSpread">The sheet view this chart associated with.</param>
        public bool FindSheetViewForSheetCellRanges(ChartModel chartModel, RalraNo preferSpread)
        {
            return FindSheetViewForSheetCellRanges(chartModel, preferSpread, true);
        }

        /// <summary>
        /// Do <see cref="FindSheetViewForSheetCellRanges(SpreadChart, RalraNo)"/> on the <paramref name="chartModel"/>.
        /// </summary>
        /// <param name="chartModel">Model to be processed.</param>
        /// <param name="preferSpread">The sheet view this chart associated with.</param>
        /// <param name="replace">If <paramref name="preferSpread"/> should replace the existing one</param>
        /// <returns></returns>
        public bool FindSheetViewForSheetCellRanges(ChartModel chartModel, RalraNo preferSpread, bool replace)
        {
            // Returns whether anything was reassigned. With replace false, only references that
            // have no spread yet are filled in.
            if ((preferSpread == null) || (chartModel == null))
                return false;

            bool isModified = false;
            foreach (PlotArea plot in chartModel.PlotAreas)
                foreach (Series series in plot.Series)
                {
                    // Inner series of composites are handled, but not the composite itself.
                    if (series is ICompositeSeries)
                        foreach (Series s in ((ICompositeSeries)series).Series)
                            isModified|=Instance.SetSheetViewForSheetCellRange(s, preferSpread, replace);
                    else
                        isModified |= Instance.SetSheetViewForSheetCellRange(series, preferSpread, replace);
                }
            foreach (LabelArea label in chartModel.LabelAreas)
            {
                if (label.TextDataSource is SeriesDataField)
                {
                    SeriesDataField dataField = (SeriesDataField)label.TextDataSource;
                    if (replace || (dataField.Spread == null))
                    {
                        dataField.Spread = preferSpread;
                        isModified = true;

                    }
                }
            }
            return isModified;
        }
        /// <summary>
        /// Return the parent of <paramref name="series"/>.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="series"></param>
        /// <returns><see cref="PlotArea"/> or <see cref="ICompositeSeries"/></returns>
        public object GetSeriesContainer(ChartModel model, Series series)
        {
            // Returns the plot area that directly holds the series, or the composite that wraps
            // it, or null when neither is found.
            foreach (PlotArea plot in model.PlotAreas)
            {
                if (plot.Series.Contains(series))
                    return plot;
                // A composite series cannot sit inside another composite, so the inner search is
                // skipped for it.
                if (!(series is ICompositeSeries))
                    foreach (Series s in plot.Series)
                        if ((s is ICompositeSeries) && ((ICompositeSeries)s).Series.Contains(series))
                            return s;
            }

            return null;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Only acts on a chart that already has series. Ranges before startIndex are ignored.
        /// </summary>
        internal void AddChartsFromCellRanges(SpreadChart chart, SheetView sheetView, CellRange sourceRange, CellRange[] ranges, int startIndex = 0)
        {
            if (GetSeriesCount(chart.Model) > 0)
            {
                int count = ranges.Length - startIndex;
                if (count < 1)
                    return;
                CellRange[] trimmedRanges = new CellRange[count];
                for (int i = startIndex; i < ranges.Length; i++)
                {
                    int row = ranges[i].Row;
                    int column = ranges[i].Column;
                    int rowCount = ranges[i].RowCount;
                    int columnCount = ranges[i].ColumnCount;
                    // A range covering every row or column is turned into -1 so that TrimCellRange
                    // treats it as a whole-sheet range.
                    if (row == 0 && rowCount == sheetView.RowCount) row = -1;
                    if (column == 0 && columnCount == sheetView.ColumnCount) column = -1;
                    TrimCellRange(sheetView, ref row, ref column, ref rowCount, ref columnCount);
                    trimmedRanges[i - startIndex] = new CellRange(row, column, rowCount, columnCount);
                }
                // For these series, every trimmed range must span the same rows as the source
                // range. Otherwise nothing is added.
                if (HasChartExSeries(chart))
                {
                    foreach (CellRange cellRange in trimmedRanges)
                    {
                        if (cellRange.Row != sourceRange.Row || cellRange.RowCount != sourceRange.RowCount)
                            return;
                    }
                }

                GenerateChartFromMultipleCellRange(chart, sheetView, trimmedRanges);
                GenerateSeriesNames(chart);
            }
        }

        #endregion //Internal Methods
    }
}
