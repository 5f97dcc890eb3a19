using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// A BIFF8 writer host of the fourth generation of the callbacks: it gives the drawing shapes of a sheet.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite4 : JalneFenBiffWrite3
    {
        /// <summary>The shapes and pictures of a sheet's drawing, its charts left out (those come from ExcelGetChartShape).</summary>
        ExcelShape[] ExcelGetExcelShape(int sheetIndex);
    }
}
