/*
 * Extends JalneFenChartReader7 with legend and title layout setters and the widest axis-title
 * overload, which adds overlay and manual-layout flags to the positioned form.
 */
using System.Drawing;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader8 : JalneFenChartReader7
    {
        bool ExcelSetChartLegendLayoutInfo(short sheet, int chartIndex, bool isOverlay, bool isManualLayout);

        bool ExcelSetAxisTitle(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, 
            string axisTitle, Font font, Color fontColor, TextVerticalType textDirection, int textRotationAngle, float left, float top, bool isXML,
            bool isDefaultPosition, bool isOverlay, bool isManualLayout);

        bool ExcelSetLegendPosition(short sheet, int chartIndex, PointF location, SizeF size, LegendPosition legendPosition, bool vertical, bool isBiff);

        /// <summary>
        /// Differs from the overload above only by the extra LegendPositionAlign argument, so
        /// callers that need alignment must use this one.
        /// </summary>
        bool ExcelSetLegendPosition(short sheet, int chartIndex, PointF location, SizeF size, LegendPosition legendPosition, LegendPositionAlign legendPosAlign, bool vertical, bool isBiff);

        bool ExcelSetChartTitleManualLayout(short sheet, int chartIndex, bool isManualLayout);

    }
}
