/*
 * Lets an exporter ask whether a given chart is a ChartEx chart, which is reported through an out
 * flag.
 */
using System;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenChartWriterSupportChartEx : JalneFenChartWriter
    {
        bool ExcelGetChartExInfo(short sheet, int chartIndex, out bool isChartEx);
    }


}
