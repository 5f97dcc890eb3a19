/*
 * Resolves a cell's style index and returns an opaque styleInfo object that
 * JalneFenReadOptimized.ExcelSetCellValue takes back.
 */
using System;


namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenXMlOptimized
    {
        bool ExcelSetCellFormat(short sheet, int row, int col, int styleIndex, out object styleInfo);
    }
}
