/*
 * Declares low-level calls that read and write the cell data of one sheet directly. The
 * cell-setting methods take the sheet view as a plain object, as GetSheetView returns it, so the
 * caller keeps that object between calls.
 */
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// IOptimizedExcel offers methods for getting/setting cell data directly.
    /// It is not for user to use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IOptimizedExcel
    {
        void PerformSheetView(short sheetIndex);

        object GetSheetView(short sheetIndex);

        void Stop(short sheetIndex);

        bool ExcelSetCellFormat(object sheetView, int row, int col, int styleIndex, out object styleInfo);

        bool ExcelSetCellValue(object sheetView, int row, int col, object value, object styleInfo);

        /// <summary>
        /// Fills the four lists the caller supplies for the given sheet; the results come back
        /// through those lists, not through a return value.
        /// </summary>
        bool ExcelGetCellInfo(short sheet, ArrayList cellCoord, ArrayList cellValue,
            ArrayList cellFormula, ArrayList formatIndex);

        void StartImporting(short sheetIndex);

        void StopImporting(short sheetIndex);
    }
}
