using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Faster read path: each cell's value and style are set in a single call.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenReadOptimized : JalneFenRead3
    {
        /// <summary>
        /// styleInfo is the object returned by JalneFenXMlOptimized.ExcelSetCellFormat, handed back
        /// here.
        /// </summary>
        bool ExcelSetCellValue(short sheet, int row, int col, object value, object styleInfo);

        /// <summary>
        /// Call this once a sheet is fully read, so data held back during loading is applied.
        /// </summary>
        void FlushSheetInfo(short sheet);

    }
}
