using System;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Model;
using Series = FarPoint.Win.Chart.Series;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Chart type changes, detection of the roles of a selected range and binding of series data
    /// to a spread.
    /// </summary>
    public partial class SpreadChartExtension
    {
        /// <summary>
        /// Replaces the model of the chart by a model of another chart type: each series of the
        /// new model takes the data source of the series at the same position in the old one.
        /// With resetCursor the cursor of the spread goes back to the default.
        /// </summary>
        internal void ChangeChartType(SpreadChart chart, ChartModel targetModel, bool resetCursor)
        {
            if (chart == null || targetModel == null)
            {
                return;
            }
            List<Series> oldSeries = new List<Series>(GetAllSeries(chart.Model));
            List<Series> newSeries = new List<Series>(GetAllSeries(targetModel));
            for (int i = 0; i < oldSeries.Count && i < newSeries.Count; i++)
            {
                SeriesDataSource dataSource = CreateSeriesDataSource(oldSeries[i], chart);
                if (dataSource != null)
                {
                    AssignDataSource(newSeries[i], dataSource);
                }
            }
            chart.Model = targetModel;
            if (resetCursor && chart.Parent != null)
            {
                chart.Parent.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Splits a selected range into data, series names and categories the way a new chart
        /// takes it: a first row of text names the columns, a first column of text names the rows.
        /// Returns true when the series run down the columns (more rows than columns), false when
        /// they run along the rows. Names and categories are null when the range has no text
        /// header for them.
        /// </summary>
        internal bool DetectRangesForIndicator(SheetView sheetView, int row, int column, int rowCount, int columnCount, Type seriesType, out CellRange seriesName, out CellRange category, out CellRange data)
        {
            data = null;
            seriesName = null;
            category = null;
            if (sheetView == null || rowCount <= 0 || columnCount <= 0)
            {
                return false;
            }
            bool byColumn = rowCount >= columnCount;
            bool topHeader = rowCount > 1 && IsTextBand(sheetView, row, column + 1, 1, columnCount - 1);
            bool leftHeader = columnCount > 1 && IsTextBand(sheetView, row + 1, column, rowCount - 1, 1);
            int dataRow = row + (topHeader ? 1 : 0);
            int dataColumn = column + (leftHeader ? 1 : 0);
            data = new CellRange(dataRow, dataColumn, row + rowCount - dataRow, column + columnCount - dataColumn);
            CellRange top = topHeader ? new CellRange(row, dataColumn, 1, column + columnCount - dataColumn) : null;
            CellRange left = leftHeader ? new CellRange(dataRow, column, row + rowCount - dataRow, 1) : null;
            if (byColumn)
            {
                seriesName = top;
                category = left;
            }
            else
            {
                seriesName = left;
                category = top;
            }
            return byColumn;
        }

        /// <summary>Whether every cell of the band holds text that is not a number (an empty band is not text).</summary>
        private static bool IsTextBand(SheetView sheetView, int row, int column, int rowCount, int columnCount)
        {
            if (rowCount <= 0 || columnCount <= 0)
            {
                return false;
            }
            for (int r = row; r < row + rowCount && r < sheetView.RowCount; r++)
            {
                for (int c = column; c < column + columnCount && c < sheetView.ColumnCount; c++)
                {
                    object value = sheetView.GetValue(r, c);
                    double number;
                    if (!(value is string) || double.TryParse((string)value, out number))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Binds the data fields of the series to the spread: all of them with replace, otherwise
        /// only those without a spread. Returns true when a field was bound.
        /// </summary>
        internal bool BindSeriesToSpread(Series series, RalraNo spread, bool replace)
        {
            if (series == null || spread == null)
            {
                return false;
            }
            SeriesDataSource dataSource = CreateSeriesDataSource(series, null);
            if (dataSource == null)
            {
                return false;
            }
            bool result = BindField(dataSource.SeriesName, spread, replace);
            result |= BindField(dataSource.Category, spread, replace);
            if (dataSource.Data != null)
            {
                foreach (SeriesDataField field in dataSource.Data)
                {
                    result |= BindField(field, spread, replace);
                }
            }
            return result;
        }

        private static bool BindField(SeriesDataField field, RalraNo spread, bool replace)
        {
            if (field == null || (!replace && field.Spread != null))
            {
                return false;
            }
            field.Spread = spread;
            return true;
        }

        /// <summary>
        /// Whether a plot area of the chart holds a series of the newer chart kinds (box and
        /// whisker, funnel, histogram, Pareto, sunburst, treemap, waterfall), whose data come from
        /// one block of cells.
        /// </summary>
        internal static bool HasChartExSeries(SpreadChart chart)
        {
            if (chart == null || chart.Model == null)
            {
                return false;
            }
            foreach (PlotArea plotArea in chart.Model.PlotAreas)
            {
                foreach (Series series in plotArea.Series)
                {
                    if (series is BoxWhiskerSeries || series is ClusteredBoxWhiskerSeries || series is FunnelSeries || series is HistogramSeries
                        || series is ParetoSeries || series is SunburstSeries || series is TreemapSeries || series is WaterfallSeries)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
