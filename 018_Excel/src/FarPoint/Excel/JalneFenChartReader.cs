/*
 * Declares the calls through which a chart read from a workbook reaches the host, grouped by chart
 * part: the chart and its placement, the chart area, the title, the plot area and its 3D view, the
 * series, the axes, the walls and the legend. Every member but BiffRead names the chart by a sheet
 * index and a chart index, and most return a bool. The axis calls also name one axis by plot area
 * type, axis type and index.
 */
using System.Drawing;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Callback interface through which a chart read from a file is handed to the host (the grid
    /// or the web control): one call per chart part, addressed by sheet index and chart index.
    /// The later generations (JalneFenChartReader2 to 9) add overloads with more settings.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader
    {
        /// <summary>The binary format reader, which the chart sheet's page setup and protection go to.</summary>
        JalneFenBiffRead BiffRead { get; }

        /// <summary>
        /// Registers a chart; the calls that follow address it by this same sheet index and chart
        /// index pair.
        /// </summary>
        bool ExcelAddChart(short sheetIndex, int chartIndex, string chartName, bool isVisible);

        /// <summary>Reports a chart (a combined one when isCombined) whose type the host cannot show.</summary>
        void AddImportChartWaring(bool isCombined, string chartName, int sheetIndex, int chartIndex);

        /// <summary>Called once the series of a chart are read, so the host can settle the chart's series type.</summary>
        bool ChangedSeriesTypeInSpreadChart(short sheetIndex, int chartIndex);

        /// <summary>
        /// One of three ways to place a chart; this one takes the whole drawing shape.
        /// </summary>
        bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, ExcelShape shape);

        /// <summary>
        /// This form gives the chart's four edges as doubles, in the order left, top, right,
        /// bottom.
        /// </summary>
        bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, double left, double top, double right, double bottom);

        /// <summary>
        /// This form passes shapeRect by ref, so the host can hand back a changed rectangle along
        /// with the chart's name and its untyped anchor.
        /// </summary>
        bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, string chartName, object anchor, ref Rectangle shapeRect);

        bool ExcelSetChartBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow, bool showRoundCorner);

        bool ExcelSetChartArea(short sheetIndex, int chartIndex, FillInfo fill);

        /// <summary>
        /// dispBlanksAs is passed as a raw short code, and showHiddenData is a separate flag.
        /// </summary>
        bool ExcelSetShowHiddenData(short sheetIndex, int chartIndex, short dispBlanksAs, bool showHiddenData);

        /// <summary>
        /// The title arrives in three forms at once: a formula string, a BinaryReader and plain
        /// text, with its font and colour.
        /// </summary>
        bool ExcelSetChartTitle(short sheetIndex, int chartIndex, string chartTitleFormula, BinaryReader chartTitleReader, string chartTitle, Font font, Color fontColor);

        bool ExcelSetChartTitlePostion(short sheetIndex, int chartIndex, PointF location, SizeF size);

        bool ExcelSetChartTitleBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow);

        bool ExcelSetChartTitleArea(short sheetIndex, int chartIndex, FillInfo fill);

        /// <summary>
        /// is3DPlotArea and plotAreaType are also passed to the series and axis calls, so the host
        /// can match those calls to this plot area.
        /// </summary>
        bool ExcelSetPlotAreaLayout(short sheetIndex, int chartIndex, PointF location, SizeF size, bool visible, bool is3DPlotArea, PlotAreaType plotAreaType);

        bool ExcelSetPlotArea3DView(short sheetIndex, int chartIndex, bool isBiff, View3DInfo view3DInfo);

        bool ExcelSetPlotAreaBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow);

        bool ExcelSetPlotAreaArea(short sheetIndex, int chartIndex, FillInfo fill);

        /// <summary>
        /// Each call hands over a single SeriesCache, so a chart with several series takes several
        /// calls.
        /// </summary>
        bool ExcelSetSeires(short sheetIndex, int chartIndex, bool is3DPlotArea, SeriesCache series);

        /// <summary>
        /// The X, Y and Z create calls share one shape: an axis id, the plot area type and an
        /// AxisLocation.
        /// </summary>
        bool ExcelCreateXAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation axisLocation);

        bool ExcelCreateYAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation axisLocation);

        bool ExcelCreateZAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation axisLocation);

        /// <summary>
        /// From here on, an axis is found by the trio plotAreaType, axisType and index.
        /// </summary>
        bool ExcelSetAxisVisible(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool visible);

        bool ExcelSetAxisLabels(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, Font font, Color fontColor);

        bool ExcelSetAxisLabelFormat(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool isBiff, int formatId, string formatCode);

        bool ExcelSetAxisRuleLine(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, BorderLine border, bool visible);

        bool ExcelSetAxisMajorGridLine(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, BorderLine border, bool visible);

        bool ExcelSetAxisMinorGridLine(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, BorderLine border, bool visible);

        bool ExcelSetAxisTick(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool majorTickVisible, bool minorTickVisible, bool labelVisible);

        bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, string axisTitle, Font font, Color fontColor);

        /// <summary>
        /// This overload carries the crossing settings: reverse order, tick placement, and whether
        /// the other axis crosses at the maximum or at crossValue.
        /// </summary>
        bool ExcelSetAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool reverse, bool tickBetween, bool maxCross, double crossValue);

        /// <summary>
        /// This overload carries the bounds: each of min, max, minor and major comes with an auto
        /// flag beside it.
        /// </summary>
        bool ExcelSetAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool autoMin, double min, bool autoMax, double max, bool autoMinor, double minor, bool autoMajor, double major);

        bool ExcelSetAxisOffset(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, short labelOffset);

        /// <summary>
        /// Only the Y axis has this call, for a logarithmic scale, its base and the display units.
        /// </summary>
        bool ExcelSetYAxisScale(short sheetIndex, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool logarithmic, double logarithmicBase, double displayUnits);

        /// <summary>
        /// Walls are chosen by WallType, and only a border and a fill can be set on them.
        /// </summary>
        bool ExcelSetWallBorder(short sheetIndex, int chartIndex, WallType wallType, BorderLine border);

        bool ExcelSetWallArea(short sheetIndex, int chartIndex, WallType wallType, FillInfo fill);

        /// <summary>
        /// This is a separate call from the legend setters below, so the host is told that the
        /// chart has no legend.
        /// </summary>
        bool ExcelSetNoLegend(short sheetIndex, int chartIndex);

        bool ExcelSetLegendFont(short sheetIndex, int chartIndex, Font font, Color fontColor);

        bool ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF location, SizeF size, LegendPosition legendPosition, bool vertical);

        bool ExcelSetLegendBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow);

        bool ExcelSetLegendArea(short sheetIndex, int chartIndex, FillInfo fill);
    }
}
