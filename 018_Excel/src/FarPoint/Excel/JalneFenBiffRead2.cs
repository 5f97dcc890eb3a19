using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// A BIFF8 reader host of the second generation of the callbacks: it takes the drawing shapes
    /// of a sheet, and adds the charts among them itself.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffRead2 : JalneFenBiffRead
    {
        /// <summary>The shapes of a sheet's drawing, before the charts among them are read.</summary>
        bool ExcelSetShapeList(int sheetIndex, ExcelShape[] list);
    }
}
