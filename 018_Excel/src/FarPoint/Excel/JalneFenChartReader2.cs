/*
 * Declares a chart-reader contract, layered on JalneFenChartReader, through which an importer
 * pushes axis creation, axis label formats and fonts, and chart and axis titles into the target
 * model, with each call reporting success as a bool.
 */
using System.IO;
using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// Advanced browsability hides the interface from default IntelliSense lists; every member
    /// addresses a chart by sheet index plus chart index.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader2 : JalneFenChartReader
    {
        bool ExcelSetAxisLabelFormat(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index, bool isBiff, int formatId, string formatCode, bool isDateAxis);
 
        bool ExcelCreateYAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation AxisLocation, double crossValue);
        
         bool ExcelCreateXAxis(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType, AxisLocation AxisLocation, double crossvalue, bool isDateAxis, bool isAuto);

         /// <summary>
         /// The title can arrive as a formula string, a BinaryReader and literal text at the same
         /// time.
         /// </summary>
         bool ExcelSetChartTitle(short sheet, int chartIndex, string chartTitleFormula, BinaryReader chartTitleReader, 
            string chartTitle, Font font, Color fontColor, TextVerticalType textDirection, int textRotationAngle);

        bool ExcelSetAxisTitle(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index,
           string axisTitle, Font font, Color fontColor, TextVerticalType textDirection, int textRotationAngle);

         bool ExcelSetAxisLabels(short sheet, int chartIndex, PlotAreaType plotAreaType, 
             AxisType axisType, int index, Font font, Color fontColor, TextVerticalType textDirection, int textRotationAngle);
    }
}
