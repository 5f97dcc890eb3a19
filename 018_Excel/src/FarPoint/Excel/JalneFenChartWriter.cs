using System.Collections.Generic;
using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.IO;
using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// Read side of export: the writer asks the grid for each chart part by sheet and chart index.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriter
    {
        /// <summary>
        /// Gives access to the binary format writer, which the binary export path needs.
        /// </summary>
        JalneFenBiffWrite BiffWrite { get; }

        short ExcelGetChartCount(short sheet);

        /// <summary>
        /// Looks a chart up by name and returns its index within the sheet.
        /// </summary>
        short ExcelGetChartIndex(short sheet, string chartName);

        /// <summary>
        /// Get the property of whether the chart is 3d.
        /// </summary>
        /// <param name="sheet">The sheet index.</param>
        /// <param name="chartIndex">The chart index.</param>
        /// <returns>Return whether the property is successfully gotten.</returns>
        bool ExcelGetChartInfo(short sheet, int chartIndex, out bool is3D);

        /// <summary>
        /// dispBlanksAs is a short code that tells how blank cells are drawn in the chart.
        /// </summary>
        bool ExcelGetShowHiddenData(short sheetIndex, int chartIndex, out bool showHiddenData, out short dispBlanksAs);

        /// <summary>
        /// Location and size are floating point values, not whole cells.
        /// </summary>
        bool ExcelGetChartSize(short sheet, int chartIndex, out PointF location, out SizeF chartSize);

        bool ExcelGetChartBorder(short sheet, int chartIndex, out BorderLine border, out bool showShadow, out bool showRoundCorner);

        bool ExcelGetChartArea(short sheet, int chartIndex, out FillInfo fill);

        /// <summary>
        /// Get the chart anchor atribute in xlsx format.
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet which contains the shape.</param>
        /// <param name="chartIndex">The index of the chart which is in the sheet.</param>
        /// <param name="chartName">The name of the chart.</param>
        /// <param name="twoCellAnchorList">The list of the twocell anchor of the chart.</param>
        /// <returns>If the anchor is retrived from DrawingML, return true; otherwise, return false.</returns>
        [CLSCompliant(false)]
        bool ExcelGetChartAnchor(short sheetIndex, int chartIndex, out string chartName, out CT_TwoCellAnchor twoCellAnchorList);

        /// <summary>
        /// This overload only reports whether the chart has a title at all.
        /// </summary>
        bool ExcelGetChartTitle(short sheetIndex, int chartIndex);

        /// <summary>
        /// Yields either a formula string or a binary reader, depending on isBiff.
        /// </summary>
        bool ExcelGetChartTitleFormula(short sheet, int chartIndex, bool isBiff, out string chartTitleFormula, out BinaryReader chartTitleReader);

        bool ExcelGetChartTitle(short sheet, int chartIndex, out string chartTitle, out Font font, out Color fontColor);

        bool ExcelGetChartTitlePos(short sheet, int chartIndex, out PointF location, out SizeF size);

        bool ExcelGetChartTitleBorder(short sheet, int chartIndex, out BorderLine border, out bool showShade);

        bool ExcelGetChartTitleArea(short sheet, int chartIndex, out FillInfo fill);

        bool ExcelGetPlotAreaSize(short sheet, int chartIndex, out PointF location, out SizeF size);

        /// <summary>
        /// isBiff is passed because the 3D view settings are stored differently in the two formats.
        /// </summary>
        bool ExcelGetPlotArea3DView(short sheet, int chartIndex, bool isBiff, out View3DInfo view3DInfo);

        bool ExcelGetPlotAreaBorder(short sheet, int chartIndex, out BorderLine border, out bool showShade);

        bool ExcelGetPlotAreaArea(short sheet, int chartIndex, out FillInfo fill);

        /// <summary>
        /// Get the series in the chart.
        /// </summary>
        /// <param name="sheet">The sheet index in the spreadsheet- starting with 0</param>
        /// <param name="chartIndex">The chart index in the sheet.</param>
        bool ExcelGetSeries(short sheet, int chartIndex, bool isBiff, List<SeriesCache> seriesListOnPrimary, List<SeriesCache> seriesListOnSecond);

        /// <summary>
        /// Get the plot area type of the chart.
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet.</param>
        /// <param name="chartIndex">The index of the chart in the sheet.</param>
        /// <param name="list">The list of the axis types.</param>
        bool ExcelGetPlotAreaTypes(short sheet, int chartIndex, out List<PlotAreaType> list);

        /// <summary>
        /// Axes are picked by plot area type, axis type and index, because a chart can hold several
        /// axes of each kind.
        /// </summary>
        bool ExcelGetAxisVisible(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out bool visible);

        bool ExcelGetAxisLabel(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out Font font, out Color fontColor);
        
        bool ExcelGetAxisLabelFormat(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int axisId, 
             bool isBiff, out int formatId, out string formatCode);

        bool ExcelGetAxisLine(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out BorderLine border, out bool visible);

        bool ExcelGetAxisMajorGridLine(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out BorderLine border, out bool visible);

        bool ExcelGetAxisMinorGridLine(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out BorderLine border, out bool visible);

        /// <summary>
        /// Major ticks, minor ticks and labels can each be hidden on their own.
        /// </summary>
        bool ExcelGetAxisTick(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out bool majorTickVisible, out bool minorTickVisible, out bool lableVisible);
 
        bool ExcelGetAxisTitle(short sheet, int chartIndex, AxisType axisType, int index, out string axisTitle, out Font font, out Color fontColor, out bool visible);

        bool ExcelGetShowSecondAxis(short sheet, int chartIndex, out bool showSecondAxis);

        /// <summary>
        /// This overload returns direction and crossing; the next one returns the min, max and unit
        /// values.
        /// </summary>
        bool ExcelGetAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType, out bool reverse,
            out bool tickBetween, out AxisLocation axisPos);

        /// <summary>
        /// Each value comes with an auto flag, and the number applies only when its auto flag is
        /// false.
        /// </summary>
        bool ExcelGetAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType, out bool autoMin, out double min, out bool autoMax,
            out double max, out bool autoMinor, out double minor, out bool autoMajor, out double major, out bool autoLabelUnit, out double labelUnit);

        /// <summary>
        /// The axis is picked by axisId here, unlike the index used by most other axis getters.
        /// </summary>
        bool ExcelGetAxisOffset(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisType axisType, out short labelOffset);

        bool ExcelGetYAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, out bool autoMin, out double min, out bool autoMax, out double max, 
           out bool autoMinor, out double minor, out bool autoMajor, out double major, out bool autoLabelUnit, out double labelUnit);

        bool ExcelGetYAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType, 
            out double logarithmicBase, out bool logarithmis, out double displayUinits, out bool reverse, out AxisLocation axisPos);

        bool ExcelGetWallBorder(short sheet, int chartIndex, WallType walltype, out BorderLine border);

        bool ExcelGetWallArea(short sheet, int chartIndex, WallType walltype, out FillInfo fill);

        /// <summary>
        /// This overload only reports whether the chart has a legend.
        /// </summary>
        bool ExcelGetLegend(short sheet, int chartIndex);
     
        bool ExcelGetLegendFont(short sheet, int chartIndex, out Font font, out Color fontColor);
        
        bool ExcelGetLegendPosition(short sheet, int chartIndex, out PointF location, out SizeF size);

        /// <summary>
        /// Returns the legend size in points, unlike the floating point size from the position
        /// getter.
        /// </summary>
        bool ExcelGetLegendSizeInPoint(short SheetIndex, int ChartIndex, out Size size);

        bool ExcelGetLegendBorder(short sheet, int chartIndex, out BorderLine border, out bool showShadow);

        bool ExcelGetLegendArea(short sheet, int chartIndex, out FillInfo fill);


      

    }
}
