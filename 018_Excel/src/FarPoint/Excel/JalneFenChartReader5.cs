/*
 * Extends the base chart reader with an axis-title setter that also carries the title's left and
 * top position and an isXML flag.
 */
using System.Drawing;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader5 : JalneFenChartReader
    {
        bool ExcelSetAxisTitle(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index,
           string axisTitle, Font font, Color fontColor, float left, float top, bool isXML);
    }
}
