using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread.Chart;

internal partial class SpreadExcelExporter
{
    /// <summary>
    /// The chart of an anchor as the writer builds its part: the chart's name and the graphic of
    /// its frame; sunburst and treemap charts are extended (chartex) charts. The chart space
    /// itself is built by the writer from the chart callbacks.
    /// </summary>
    private static BlipChart CreateBlipChart(FarPoint.Win.Spread.DrawingSpace.PSShape shape, string chartName, object anchorItem)
    {
        BlipChart blipChart = new BlipChart();
        blipChart.Name = chartName;
        CT_GraphicalObjectFrame frame = anchorItem as CT_GraphicalObjectFrame;
        blipChart.GraphicalObject = frame != null ? frame.graphic : null;
        SpreadChart chart = shape as SpreadChart;
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            foreach (FarPoint.Win.Chart.PlotArea plotArea in chart.Model.PlotAreas)
            {
                if (plotArea is FarPoint.Win.Chart.SunburstPlotArea || plotArea is FarPoint.Win.Chart.TreemapPlotArea)
                {
                    blipChart.IsChartEx = true;
                }
            }
        }
        return blipChart;
    }
}
