using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using PlotArea = FarPoint.Win.Chart.PlotArea;

/// <summary>
/// Series given to the writer: the series of the active plot area that hold data, with their
/// names, data formulas and values (the reverse of ExcelSetSeries).
/// </summary>
internal partial class ExcelChartHandler
{
    /// <summary>
    /// Fills the series caches of the chart at chartIndex from its active plot area, in series
    /// order. Returns false when the chart, its active plot area or a list is missing. When only
    /// the secondary list was filled, its series move to the primary one.
    /// </summary>
    public bool ExcelGetSeries(short sheetIndex, int chartIndex, bool isBiff, List<SeriesCache> seriesListOnPrimary, List<SeriesCache> seriesListOnSecond)
    {
        PlotArea plotArea = this.GetActivePlotArea(sheetIndex, chartIndex);
        if (plotArea == null || seriesListOnPrimary == null || seriesListOnSecond == null)
        {
            return false;
        }
        this.plotAreaTypes = new List<PlotAreaType> { plotArea is XYPlotArea ? PlotAreaType.XYPlotArea : plotArea is XYZPlotArea ? PlotAreaType.XYZPlotArea : plotArea is PiePlotArea ? PlotAreaType.PiePlotArea : plotArea is RadarPlotArea ? PlotAreaType.RadarPlotArea : PlotAreaType.YPlotArea };
        foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
        {
            if (series == null || !this.HasSeriesData(series))
            {
                continue;
            }
            SeriesCache cache = new SeriesCache();
            cache.SeriesIndex = seriesListOnPrimary.Count + seriesListOnSecond.Count;
            cache.SeriesName = series.SeriesName;
            cache.SeriesNameSpecified = !string.IsNullOrEmpty(series.SeriesName);
            cache.SeriesType = series is BarSeries ? SeriesType.Column : series is LineSeries ? SeriesType.Line : series is AreaSeries ? SeriesType.Area : series is PieSeries ? SeriesType.Pie : series is XYPointSeries ? SeriesType.Scatter : series is RadarLineSeries ? SeriesType.Radar : SeriesType.None;
            // Series bound to cells keep their formulas; the values below are the cached copy.
            SeriesDataSource source = SpreadChartExtension.Instance.CreateSeriesDataSource(series, null);
            if (source != null)
            {
                cache.SeriesNameFormula = source.SeriesName != null ? source.SeriesName.Formula : null;
                cache.CategotyFormula = source.Category != null ? source.Category.Formula : null;
                cache.ValueFormula = source.Data != null && source.Data.Count > 0 && source.Data[0] != null ? source.Data[0].Formula : null;
            }
            DoubleCollection values = series is BarSeries ? ((BarSeries)series).Values : series is LineSeries ? ((LineSeries)series).Values : series is AreaSeries ? ((AreaSeries)series).Values : series is PieSeries ? ((PieSeries)series).Values : series is RadarLineSeries ? ((RadarLineSeries)series).Values : series is XYPointSeries ? ((XYPointSeries)series).YValues : null;
            if (values != null)
            {
                cache.ValueList.AddRange(values);
                cache.ValueCount = values.Count;
            }
            if (series is XYPointSeries)
            {
                cache.CategoryDoubleList.AddRange(((XYPointSeries)series).XValues);
            }
            // XY series drawn against another value axis than the first go on the secondary axis.
            bool onSecond = series is XYSeries && ((XYSeries)series).YAxisId != 0;
            (onSecond ? seriesListOnSecond : seriesListOnPrimary).Add(cache);
        }
        if (seriesListOnPrimary.Count == 0 && seriesListOnSecond.Count > 0)
        {
            seriesListOnPrimary.AddRange(seriesListOnSecond);
            seriesListOnSecond.Clear();
        }
        return true;
    }
}
