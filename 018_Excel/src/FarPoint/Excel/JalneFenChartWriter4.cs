/*
 * Adds legend overlay and layout queries, plus an axis-title getter that returns direction,
 * rotation, overlay and manual-layout flags and an x and y position along with the text and font.
 */
using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Drawing;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriter4 : JalneFenChartWriter
    {
        /// <summary>
        /// legendPos comes back as a plain int, not as a LegendPosition value.
        /// </summary>
        bool ExcelGetLegendOverlay(short sheet, int chartIndex, out bool isOverlay, out bool isManualLayout, out int legendPos);

        bool ExcelGetAxisTitle(short sheet, int chartIndex, AxisType axisType, int index, out string axisTitle, 
            out Font font, out Color fontColor, out bool visible, 
            out TextVerticalType textDirection, out int textRotationAngle, out bool isOverlay, out bool isManualLayout, out float x, out float y);
    }
}
