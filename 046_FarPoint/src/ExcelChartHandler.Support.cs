using System;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using PlotArea = FarPoint.Win.Chart.PlotArea;

/// <summary>Which charts the writer can export as charts, and which charts this handler already holds.</summary>
internal partial class ExcelChartHandler
{
    /// <summary>Whether the chart is one this handler created or holds for a later step.</summary>
    internal bool ContainsChart(SpreadChart chart)
    {
        return chart != null && ((this.shapes != null && this.shapes.Contains(chart)) || (this.pendingShapes != null && this.pendingShapes.Contains(chart)));
    }

    /// <summary>
    /// Whether the chart can be written as a chart: a chart without plot areas or without any
    /// series can; otherwise the first plot area with series must hold a kind the file has (not
    /// only high-low or open-high-low-close series, not only surfaces; pies unless the radar-reduced
    /// kinds are asked for; polar plot areas never).
    /// </summary>
    internal static bool IsSupportedChartType(SpreadChart chart, bool radarReducedOnly)
    {
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null)
        {
            return false;
        }
        int seriesCount = 0;
        foreach (PlotArea plotArea in chart.Model.PlotAreas)
        {
            seriesCount += plotArea.Series.Count;
            if (plotArea.Series.Count > 0 && IsPlotAreaWithData(plotArea, radarReducedOnly))
            {
                return true;
            }
        }
        return seriesCount == 0;
    }

    private static bool IsPlotAreaWithData(PlotArea plotArea, bool radarReducedOnly)
    {
        if (plotArea is YPlotArea)
        {
            foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
            {
                if (!(series is HighLowBarSeries || series is HighLowAreaSeries || series is OpenHighLowCloseSeries))
                    return true;
            }
            return false;
        }
        if (plotArea is XYZPlotArea)
        {
            foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
            {
                if (!(series is XYZSurfaceSeries))
                    return true;
            }
            return false;
        }
        if (plotArea is PiePlotArea)
        {
            return !radarReducedOnly;
        }
        return plotArea is XYPlotArea || plotArea is RadarPlotArea || plotArea is SunburstPlotArea || plotArea is TreemapPlotArea;
    }
}
