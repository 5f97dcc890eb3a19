/*
 * Builds on JalneFenChartWriter4 with three void getters that report layout flags for labels, the
 * plot area and the legend; they have no bool result and give no success signal, so every out
 * value must be assigned.
 */
using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)] 
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriter5 : JalneFenChartWriter4
    {
        void ExcelGetLabelAreaInfo(short sheet, int chartIndex, out bool isOverlay, out bool isManualLayout);

        void ExcelGetPlotAreaInfo(short sheet, int chartIndex, out bool isManualLayout, out bool isVertical);

        void ExcelGetLegendAreaInfo(short sheet, int chartIndex, out bool isOverlay, out bool isManualLayout, out int legendPos, out bool isVertical);
    }
}
