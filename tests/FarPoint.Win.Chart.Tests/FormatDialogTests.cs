/*
 * Checks that the data-label format dialog can be built for a surface series in a 3D view, and
 * that building it leaves the series in its plot area.
 */
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using Xunit;

public class FormatDialogTests
{
    [Fact]
    public void TheLabelDialogOpensOnASurfaceSeries()
    {
        XYZSurfaceSeries series = new XYZSurfaceSeries();
        XYZPlotArea area = new XYZPlotArea();
        area.Series.Add(series);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);

        // Its label page offers no content boxes for this series type.
        using (FormatDataLabel dialog = new FormatDataLabel(model, ChartViewType.View3D, series))
            Assert.Same(series, model.PlotAreas[0].Series[0]);
    }
}
