using System;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;


namespace FarPoint.Excel
{
    /// <summary>
    /// To support lossless import and export, using the interface to get the property information.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenChartWriter7 : JalneFenChartWriter5
    {
        /// <summary>
        /// Get the AbsoluteAnchor atribute.
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet which contains the shape.</param>
        /// <param name="chartIndex">The index of the chart in the shape collection.</param>
        /// <param name="chartName">The name of the chart.</param>
        /// <param name="absoluteAnchorList">The abslute anchor list.</param>
        /// <returns>If the abstluteAnchor in the spreadsheet, return true.
        /// otherwise, return false.</returns>
        [CLSCompliant(false)]
        bool ExcelGetChartAnchor(short sheetIndex, int chartIndex, out string chartName, out CT_AbsoluteAnchor absoluteAnchorList);

        /// <summary>
        /// Returns how many user shapes are drawn inside the chart.
        /// </summary>
        [CLSCompliant(false)]
        int ExcelGetChartUserShapeCount(short sheetIndex, int chartIndex);
    }
}
