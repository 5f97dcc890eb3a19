/*
 * Adds a chart placement overload that takes an untyped anchor; the rectangle is passed by ref, so
 * implementers may update it for the caller.
 */
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System.Drawing;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader4 : JalneFenChartReader3
    {
        bool ExcelSetChartPosAndSize(short sheetIndex, int chartIndex, string chartId, object anchor, ref Rectangle rect, bool isChartSheet);
    }
}
