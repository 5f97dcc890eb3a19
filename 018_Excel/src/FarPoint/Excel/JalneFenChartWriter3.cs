/*
 * Adds an axis-title getter to the base chart writer that also returns the title's left and top
 * position; isXML is the only input beyond the sheet, chart and axis selectors.
 */
using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using System.Drawing;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriter3 : JalneFenChartWriter
    {
        bool ExcelGetAxisTitle(short sheet, int chartIndex, AxisType axisType, int index, out string axisTitle, 
            out Font font, out Color fontColor, out bool visible, out float left, out float top, bool isXML);
    }
}
