using System;
using System.Collections.Generic;

namespace FarPoint.Excel
{
    /// <summary>
    /// A BIFF8 writer host of the third generation of the callbacks: it gives the shapes of the
    /// charts of a sheet, which the binary writer places in the sheet's drawing.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite3 : JalneFenBiffWrite2
    {
        /// <summary>The shapes (id, name, cells and offsets) of the charts of a sheet that can be saved.</summary>
        List<ExcelChartShape> ExcelGetChartShape(int sheetIndex);
    }
}
