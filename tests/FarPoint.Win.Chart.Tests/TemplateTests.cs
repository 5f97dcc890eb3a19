/*
 * Round-trips a chart through a template stream. A bar series in a placed and sized plot area,
 * shown in a 3D view, is saved from one chart and loaded into another. The loaded chart must give
 * back the view type, the area's type, location and size, and the series' type and values.
 */
using System.Drawing;
using System.IO;
using FarPoint.Win.Chart;
using Xunit;

public class TemplateTests
{
    [Fact]
    public void ASavedTemplateLoadsTheSameChart()
    {
        BarSeries series = new BarSeries();
        series.Values.Add(3);
        series.Values.Add(5);
        series.Values.Add(2);
        YPlotArea area = new YPlotArea();
        area.Location = new PointF(0.1f, 0.15f);
        area.Size = new SizeF(0.5f, 0.6f);
        area.Series.Add(series);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);

        using (RallaTec chart = new RallaTec())
        using (RallaTec loaded = new RallaTec())
        using (MemoryStream stream = new MemoryStream())
        {
            chart.Model = model;
            chart.ViewType = ChartViewType.View3D;
            chart.SaveToTemplate(stream);
            // Writing leaves the stream's position after the template, so it is rewound before
            // loading reads it.
            stream.Position = 0;
            loaded.LoadFromTemplate(stream);

            Assert.Equal(ChartViewType.View3D, loaded.ViewType);
            YPlotArea loadedArea = Assert.IsType<YPlotArea>(loaded.Model.PlotAreas[0]);
            // The size is written in the form of a point and read back as a size.
            Assert.Equal(new SizeF(0.5f, 0.6f), loadedArea.Size);
            Assert.Equal(new PointF(0.1f, 0.15f), loadedArea.Location);
            BarSeries loadedSeries = Assert.IsType<BarSeries>(loadedArea.Series[0]);
            Assert.Equal(new double[] { 3, 5, 2 }, new double[] { loadedSeries.Values[0], loadedSeries.Values[1], loadedSeries.Values[2] });
        }
    }
}
