using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// To support lossless import and export, using the interface to get the property information.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriter6 : JalneFenChartWriter5
    {        
        /// <summary>
        /// Get the LabelOffset and isMultiLevelLabel if exist.
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet in the workbook.</param>
        /// <param name="chartIndex">The index of the chart in the sheet.</param>
        /// <param name="axisId">The unique id of the axis to identify the axis.</param>
        /// <param name="plotAreaType">The the plot area type of the axis.</param>
        /// <param name="axisType">The axis type, primary or secondary</param>
        /// <param name="labelOffset">The label offset of the axis.</param>
        /// <param name="multiLevelLabel">Whether the axis label is multiple.</param>
        /// <returns>Whether the label offset and isMultiLevelLabel is exsited.</returns>
        bool ExcelGetAxisLabelInfo(short sheetIndex, int chartIndex, int axisId, PlotAreaType plotAreaType,
            AxisType axisType, out short labelOffset, out bool multiLevelLabel);
    }
}
