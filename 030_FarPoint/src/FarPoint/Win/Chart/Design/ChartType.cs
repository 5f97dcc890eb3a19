using System.Windows.Forms;
using System.Drawing.Imaging;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
	/// <summary>
	/// Defines the chart types.
	/// </summary>
	public enum ChartType
	{
        // Summary:
        //     Specifies clustered column chart type.
        ClusteredColumnChart = 0,
        //
        // Summary:
        //     Specifies a stacked column chart type.
        StackedColumnChart = 1,
        //
        // Summary:
        //     Specifies Stacked100 Column chart type. In this chart type, contributions
        //     of all series content are shown for each category are plotted to total 100
        //     percent.
        Stacked100ColumnChart = 2,
        //
        // Summary:
        //     Specifies high-low column chart type that draws the High, low and closing
        //     values for each series.
        HighLowColumnChart = 3,
        //
        // Summary:
        //     Specifies Clustered Column In 3D chart type. This chart type is a column
        //     chart type but draws the data in three dimensions.
        ClusteredColumnIn3DChart = 4,
        //
        // Summary:
        //     Specifies stacked column in 3D chart type. The chart data is drawn with three
        //     dimensions.
        StackedColumnIn3DChart = 5,
        //
        // Summary:
        //     Specifies a stacked100 column in 3D chart type. The chart data is drawn with
        //     three dimensions.
        Stacked100ColumnIn3DChart = 6,
        //
        // Summary:
        //     Specifies the column in 3D chart type. This type of chart draws three dimensional
        //     column chart drawn for XYZ chart data.
        ColumnIn3DChart = 7,
        //
        // Summary:
        //     Specifies high-low bar in 3D chart type. This type of chart high low bar
        //     chart is drawn in three dimensions.
        HighLowBarIn3DChart = 8,
        //
        // Summary:
        //     Specifies high-low column in 3D chart type. This type of chart high low
        //     column chart is drawn in three dimensions.
        HighLowColumnIn3DChart = 9,
        //
        // Summary:
        //     Specifies clustered cylinder chart type. This type of chart draws the cylinder
        //     charts. But in this case the data points are clustered.
        ClusteredCylinderChart = 10,
        //
        // Summary:
        //     Specifies Stacked Cylinder chart type. In this type of chart data points
        //     are stacked using cylinder instead of a rectangle.
        StackedCylinderChart = 11,
        //
        // Summary:
        //     Specifies stacked100 Cylinder chart type. This chart type is a stacked chart
        //     type where it stacks the data by considering the data as 100 percent. But
        //     the points are drawn using cylinder instead of a rectangle.
        Stacked100CylinderChart = 12,
        //
        // Summary:
        //     Specifies Cylinder In 3D chart type. This type of chart draws cylinder chart
        //     type in three dimensions.
        CylinderIn3DChart = 13,
        //
        // Summary:
        //     Specifies the high low cylinder chart type.
        HighLowCylinderChart = 14,
        //
        // Summary:
        //     Specifies clustered full cone chart type. In this chart data points are
        //     drawn using vertical full cone.
        ClusteredFullConeChart = 15,
        //
        // Summary:
        //     Specifies the stacked full cone chart type. Data pointa are stacked one
        //     upon other drawing them using full cone.
        StackedFullConeChart = 16,
        //
        // Summary:
        //     Specifies stacked 100 full cone chart type. Data points of each category
        //     are stakced with respect to 100% and polots using vertical full cone.
        Stacked100FullConeChart = 17,
        //
        // Summary:
        //     Specifies full cone In 3D chart type. This chart type is a full cone chart
        //     type but ploted in three dimensions.
        FullConeIn3DChart = 18,
        //
        // Summary:
        //     Specifies high low full cone chart type. This type of chart high low data
        //     points are drawn using full cone format. 
        HighLowFullConeChart = 19,
        //
        // Summary:
        //     Specifies clustered full pyramid chart type. In this simple chart data points
        //     will be drawn using full pyramid format.
        ClusteredFullPyramidChart = 20,
        //
        // Summary:
        //     Specifies stacked full pyramid chart type. Data points will be stacked
        //     using full pyramid format.
        StackedFullPyramidChart = 21,
        //
        // Summary:
        //     Specifies stacked100 full pyramid chart type. Data points will be stacked
        //     using full pyramid format.
        Stacked100FullPyramidChart = 22,
        //
        // Summary:
        //     Specifies full pyramid in 3D chart type. Data points are stacked in three
        //     dimensions using full pyramid format.
        FullPyramidIn3DChart = 23,
        //
        // Summary:
        //     Specifies high low full pyramid chart type. Data points are stacked using
        //     full pyramid format in  high-low manner.
        HighLowFullPyramidChart = 24,
        //
        // Summary:
        //     Specifies line chart type. In this chart data points are joined by lines.
        LineIn2DChart = 25,
        //
        // Summary:
        //     Specifies stacked line chart type. In this chart type data points are
        //     stacked each upon other and joined by lines.
        StackedLineChart = 26,
        //
        // Summary:
        //     Specifies stacked100 line chart type. Data points are stacked with respect
        //     100% value and joined with lines.
        Stacked100LineChart = 27,
        //
        // Summary:
        //     Specifies line chart type. In this chart data points are joined by lines
        //     and individual points are drawn by markers.
        LineWithMarkersChart = 28,
        //
        // Summary:
        //     Specifies Stacked chart type. In this chart type data points are stacked
        //     each upon other and joined by lines. Individual points are drawn by markers
        //     also.
        StackedLineWithMarkersChart = 29,
        //
        // Summary:
        //     Specifies stacked100 line chart type. Data points are stacked with respect
        //     100% value and joined with lines. Individual points are drawn by markers
        //     also.
        Stacked100LineWithMarkersChart = 30,
        //
        // Summary:
        //     Specifies line in 3D chart type. Data points are drawn in three dimensions
        //     and joined by lines.
        LineIn3DChart = 31,
        //
        // Summary:
        //     Specifies pie in 2D chart type. This chart type will relate the data values
        //     to pie slices.
        PieIn2DChart = 32,
        //
        // Summary:
        //     Specifies pie in 3D chart type. This chart type will relate to data values
        //     to pie slices  drawn three dimensionaly.
        PieIn3DChart = 33,
        //
        // Summary:
        //     Specifies exploded pie in 2D chart type. This chart type is similar to pie
        //     chart, but it will draw the slices by exploded the pie.
        ExplodedPieIn2DChart = 34,
        //
        // Summary:
        //     Specifies exploded pie in 3D chart type. This chart type is similar to pie
        //     chart, but it will draw the slices by exploded the pie. It is drawn in
        //     three dimensions.
        ExplodedPieIn3DChart = 35,
        //
        // Summary:
        //     Specifies bar chart type. This chart type will draw the data plots
        //     horizontally using bars.
        ClusteredBarChart = 36,
        //
        // Summary:
        //     Specifies stacked chart type. This chart type is similar to bar chart but
        //     data points are stacked each upon other.
        StackedBarChart = 37,
        //
        // Summary:
        //     Specifies stacked100 bar chart type. In this chart type data is stacked
        //     with respect to 100% value.
        Stacked100BarChart = 38,
        //
        // Summary:
        //     Specifies high low chart type. This type ofchart draws High-low ehich are
        //     plotted with bar.
        HighLowBarChart = 39,
        //
        // Summary:
        //     Specifies clustered bar in 3D chart type. This chart type will the data plots
        //     horizontally in three dimensions using bars.
        ClusteredBarIn3DChart = 40,
        //
        // Summary:
        //     Specifies stacked bar in 3D chart type. This chart type will the data plots
        //     stacked each upon other in three dimensions using bars.
        StackedBarIn3DChart = 41,
        //
        // Summary:
        //     Specifies stacked100 bar in 3D chart type. In this chart type data is stacked
        //     with respect to 100% value and in three dimensional way.
        Stacked100BarIn3DChart = 42,
        //
        // Summary:
        //     Specifies clustered horizontal cylinder chart type. This chart type will
        //     draw the chart data horizontally using XYZ chart data. The data points are
        //     drawn using horizontal Cylindes.
        ClusteredHorizontalCylinderChart = 43,
        //
        // Summary:
        //     Specifies stacked horizontal cylinder chart type. In this chart type data
        //     points are stacked each upon other using horizontal cylinders. 
        StackedHorizontalCylinderChart = 44,
        //
        // Summary:
        //     Specifies horizontal stacked100 cylinder chart type. Data points of each
        //     category are stacked with respect to 100% value using horizontal cylinders.
        Stacked100HorizontalCylinderChart = 45,
        //
        // Summary:
        //     Specifies high low Cylinder chart type. This chart draws data points using
        //     Horizontal low cylinder format in high-low manner.
        HighLowBarCylinderChart = 46,
        //
        // Summary:
        //     Specifies clustered horizontal full cone chart type. In this chart data points
        //     are drawn using horizontal full cone.
        ClusteredHorizontalFullConeChart = 47,
        //
        // Summary:
        //     Specifies the stacked horizontal full cone chart type. Data pointa are stacked
        //     one upon other drawing them using horizontal full cone. 
        StackedHorizontalFullConeChart = 48,
        //
        // Summary:
        //     Specifies stacked100 horizontal full cone chart type. Data points of each
        //     category are stakced with respect to 100% and polots using horizontal full
        //     cone.
        Stacked100HorizontalFullConeChart = 49,
        //
        // Summary:
        //     Specifies high low full cone chart type. This type of chart high low data
        //     points are drawn using horizontal full cone format.
        HighLowBarFullConeChart = 50,
        //
        // Summary:
        //     Specifies clustered horizontal full pyramid chart type. In this simple chart
        //     data points will be drawn using horizontal full pyramid format.
        ClusteredHorizontalFullPyramidChart = 51,
        //
        // Summary:
        //     Specifies stacked horizontal full pyramid chart type. Data points will be
        //     stacked using horizontal full pyramid format.
        StackedHorizontalFullPyramidChart = 52,
        //
        // Summary:
        //     Specifies stacked100 horizontal full pyramid chart type. Data points will
        //     be stacked using horizontal full pyramid format.
        Stacked100HorizontalFullPyramidChart = 53,
        //
        // Summary:
        //     Specifies high low horizontal full pyramid chart type. Data points are stacked
        //     using horizontal full pyramid format in  high-low manner.
        HighLowBarFullPyramidChart = 54,
        //
        // Summary:
        //     Specifies Area chart type.
        AreaIn2DChart = 55,
        //
        // Summary:
        //     Specifies stacked area chart type. Two dimensional data values are stacked
        //     each upon other.
        StackedAreaChart = 56,
        //
        // Summary:
        //     Specifies Stacked100 area chart type. Data values of each category are stacked
        //     with respect to 100% value.
        Stacked100AreaChart = 57,
        //
        // Summary:
        //     Specifies high low area chart type.
        HighLowAreaChart = 58,
        //
        // Summary:
        //     Specifies area in 3D chart type. In this chart type, chart data is drawn
        //     on three dimensions using 3D area data.
        AreaIn3DChart = 59,
        //
        // Summary:
        //     Specifies stacked area in 3D chart type. In this chart type, chart data is
        //     stacked using three dimensional hatchet area data.
        StackedAreaIn3DChart = 60,
        //
        // Summary:
        //     Specifies stacked100 area in 3D chart type. Data values will be stacked
        //     with respect to 100% value with three dimensional basis.
        Stacked100AreaIn3DChart = 61,
        //
        // Summary:
        //     Specifies high low area in 3D chart type.
        HighLowAreaIn3DChart = 62,
        //
        // Summary:
        //     Specifies XY scatter point  chart type. This type of chart draws XY points
        //     without joining lines.
        XYPointChart = 63,
        //
        // Summary:
        //     Specifies XY scatter line  chart type. In this type of chart data points
        //     will be drawn and joined by lines.
        XYLineChart = 64,
        //
        // Summary:
        //     Specifies XY scatter line with marker chart type. In this type of chart
        //     data points will be drawn using markers and joined with lines.
        XYLineWithMarkerChart = 65,
        //
        // Summary:
        //     Specifies XY bubble in 2D chart type. This chart type is a bubble chart
        //     type. In this chart type, X Y values are drawn as Pcints and Z values are
        //     drawn as bubbles. This chart type will draw data in two dimensions.
        XYBubbleIn2DChart = 66,
        //
        // Summary:
        //     Specifies XY bubble in 3D chart type. This chart type is a bubble chart
        //     type. In this chart type, X Y values are drawn as Pcints and Z values are
        //     drawn as bubbles. This chart type will draw data in three dimensions.
        XYBubbleIn3DChart = 67,
        //
        // Summary:
        //     Specifies high low close chart type.
        HighLowCloseChart = 68,
        //
        // Summary:
        //     Specifies open high low close chart type.
        OpenHighLowCloseChart = 69,
        //
        // Summary:
        //     Specifies candlestick chart type. In this chart type, the data is drawn like
        //     a real candle stick with open high low and close values.
        CandlestickChart = 70,
        //
        // Summary:
        //     Specifies XYZ line chart type. This chart type will draw spline curves for
        //     XYZ chart data.
        XYZLineChart = 71,
        //
        // Summary:
        //     Specifies XYZ point chart type. This chart type will draw points for XYZ
        //     chart data.
        XYZPointChart = 72,
        //
        // Summary:
        //     Specifies XYZ line with marker chart type. This chart type will draw spline
        //     curves with markers for XYZ chart data.
        XYZLineWithMarkerChart = 73,
        //
        // Summary:
        //     Specifies XYZ surface chart type.
        XYZSurfaceChart = 74,
        //
        // Summary:
        //     Specifies Doughnut chart type.
        DoughnutChart = 75,
        //
        // Summary:
        //     Speciies Exploded Doughnut chart type.
        ExplodedDoughnutChart = 76,
        //
        // Summary:
        //     Specifies Radar Line chart type.
        RadarLineChart = 77,
        //
        // Summary:
        //     Specifies  Radar Point chart type.
        RadarPointChart = 78,
        //
        // Summary:
        //     Specifies Radar Line with marker chart type.
        RadarLineWithMarkerChart = 79,
        //
        // Summary:
        //     Specifies Radar area chart type.
        RadarAreaChart = 80,
        //
        // Summary:
        //     Specifies Polar Line chart type.
        PolarLineChart = 81,
        //
        // Summary:
        //     Specifies Polar Point chart type.
        PolarPointChart = 82,
        //
        // Summary:
        //     Specifies Polar Line with marker chart type.
        PolarLineWithMarkerChart = 83,
        //
        // Summary:
        //     Specifies Polar Area chart type.
        PolarAreaChart = 84,
        // Summary:
        //     Specifies Tree Map chart type.
        TreemapChart = 85,

        // Summary:
        //     Specifies Sunburst chart type.
        SunburstChart = 86,

        // Summary:
        //     Specifies histogram chart type.
        HistogramChart = 87,
        // Summary:
        //     Specifies pareto chart type.
        ParetoChart = 88,
        // Summary:
        //     Specifies box whisker chart type.
        BoxWhiskerChart = 89,
        // Summary:
        //     Specifies waterfall chart type.
        WaterfallChart = 90,
        // Summary:
        //     Specifies funnel chart type.
        FunnelChart = 91,
	}
}
