/*
 * Kinds of chart plot area by axis layout or chart family, with explicit values 0 to 8, where
 * EmptyPlotArea is 0.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The type of plot area.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum PlotAreaType : int
    {
        EmptyPlotArea = 0,

        YPlotArea = 1,
        XYPlotArea = 2,
        XYZPlotArea = 3,
        PiePlotArea = 4,
        DoughnutPlotArea = 5,
        RadarPlotArea = 6,
        SunburstPlotArea = 7,
        TreemapPlotArea = 8,
    }
}
