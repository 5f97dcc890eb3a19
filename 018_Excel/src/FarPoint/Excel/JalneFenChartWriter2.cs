/*
 * Extends the base chart writer, the getter side of export, with overloads that return more per
 * call: a date-axis flag for label formats, cross values for axis scales, and text direction and
 * rotation for titles and labels. Most getters report success through their bool result and fill
 * out parameters, which C# requires to be assigned before a normal return.
 */
using System.Collections.Generic;
using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Drawing;

namespace FarPoint.Excel
{  
    /// <summary>
    /// Provides the Excel function for read the data from model to chart.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriter2 : JalneFenChartWriter
    {
        /// <summary>
        /// isDateAxis is passed in here, matching the isDateAxis out value that
        /// ExcelCheckCatAxisType reports.
        /// </summary>
        bool ExcelGetAxisLabelFormat(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int axisId,
             bool isBiff, out int formatId, out string formatCode, bool isDateAxis);

        /// <summary>
        /// Fills two caller-supplied lists instead of using out parameters, so the caller allocates
        /// and owns them.
        /// </summary>
        void ExcelGetSeriesExcelLableFormat(short sheet, int chartIndex, List<int> numberFormatIDs, List<string> numberFormats);

        bool ExcelCheckCatAxisType(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, out bool isDateAxis, out bool isAuto);

        bool ExcelGetAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType, out bool reverse,
           out bool tickBetween, out AxisLocation axisPos, out double crossValue);

        bool ExcelGetYAxisScale(short sheet, int chartIndex, int index, PlotAreaType plotAreaType, AxisType axisType,
             out double logarithmicBase, out bool logarithmis, out double displayUinits, out bool reverse, out AxisLocation axisPos, out double crossValue, out bool fbetween);

        bool ExcelGetChartTitle(short sheet, int chartIndex, out string chartTitle, out Font font, out Color fontColor,
            out TextVerticalType textDirection, out int textRotationAngle);

        bool ExcelGetAxisTitle(short sheet, int chartIndex, AxisType axisType, int index, out string axisTitle,
            out Font font, out Color fontColor, out bool visible, out TextVerticalType textDirection, out int textRotationAngle);

        bool ExcelGetAxisLabel(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index,
            out Font font, out Color fontColor, out TextVerticalType textDirection, out int textRotationAngle);
    }
}
