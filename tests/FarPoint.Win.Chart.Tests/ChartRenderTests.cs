using System.Drawing;
using FarPoint.Win.Chart;
using Xunit;

public class ChartRenderTests
{
    private static ChartModel ModelOf(PlotArea area, Series series)
    {
        area.Series.Add(series);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);
        return model;
    }

    private static ChartModel ModelOf(Series series)
    {
        YPlotArea area = new YPlotArea();
        area.Location = new PointF(0.1f, 0.1f);
        area.Size = new SizeF(0.8f, 0.8f);
        area.Series.Add(series);
        ChartModel model = new ChartModel();
        model.PlotAreas.Add(area);
        return model;
    }

    /// <summary>
    /// Renders the model on a white 300 x 200 bitmap and counts the pixels of the series' colour
    /// (the first colour of the default palette is a blue).
    /// </summary>
    private static int PlottedPixels(ChartModel model, out Color corner)
    {
        using (Bitmap bitmap = new Bitmap(300, 200))
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                new Chart2DRenderer().Paint(g, new RectangleF(0, 0, 300, 200), model);
            }
            corner = bitmap.GetPixel(2, 2);
            int count = 0;
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    if (c.B > c.R + 40 && c.B > c.G + 20)
                        count++;
                }
            }
            return count;
        }
    }

    [Fact]
    public void BarChartPlotsItsValues()
    {
        BarSeries series = new BarSeries();
        series.Values.Add(3);
        series.Values.Add(5);
        series.Values.Add(2);

        Color corner;
        int plotted = PlottedPixels(ModelOf(series), out corner);

        // Three bars over most of the plot height: thousands of pixels, on a white chart.
        Assert.Equal(Color.White.ToArgb(), corner.ToArgb());
        Assert.True(plotted > 2000, "plotted pixels: " + plotted);
    }

    [Fact]
    public void LineChartPlotsItsValues()
    {
        LineSeries series = new LineSeries();
        series.Values.Add(3);
        series.Values.Add(5);
        series.Values.Add(2);

        Color corner;
        int plotted = PlottedPixels(ModelOf(series), out corner);

        // A line through three points with its markers, far fewer pixels than bars.
        Assert.Equal(Color.White.ToArgb(), corner.ToArgb());
        Assert.InRange(plotted, 100, 2000);
    }

    [Fact]
    public void RadarAndPolarChartsPlotTheirValues()
    {
        // The category spokes of a radar chart and the angle spokes of a polar chart come from
        // the tick lists of their scales.
        RadarLineSeries radar = new RadarLineSeries();
        PolarLineSeries polar = new PolarLineSeries();
        foreach (double v in new double[] { 3, 5, 2, 4 })
            radar.Values.Add(v);
        foreach (double angle in new double[] { 0, 90, 180, 270 })
            polar.XValues.Add(angle);
        foreach (double v in new double[] { 3, 5, 2, 4 })
            polar.YValues.Add(v);

        Color corner;
        Assert.True(PlottedPixels(ModelOf(new RadarPlotArea(), radar), out corner) > 100);
        Assert.True(PlottedPixels(ModelOf(new PolarPlotArea(), polar), out corner) > 100);
    }
}
