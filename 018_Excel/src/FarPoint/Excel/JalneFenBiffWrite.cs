using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Supplies what the BIFF8 writer puts into a .xls workbook stream.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite : JalneFenWrite
    {
        /// <summary>The default row height of a sheet, in twips.</summary>
        bool ExcelGetDefaultRowHeight(short sheetIndex, ref short height);
        /// <summary>The default column width of a sheet, in characters.</summary>
        bool ExcelGetDefColWidth(short sheetIndex, ref short width);
        /// <summary>Whether the sheet is protected.</summary>
        bool ExcelGetProtect(short sheetIndex, ref bool isProtected);
        /// <summary>The colour of the sheet's tab; false when it has none.</summary>
        bool ExcelGetSheetTabColor(short sheetIndex, out System.Drawing.Color color);
    }
}
