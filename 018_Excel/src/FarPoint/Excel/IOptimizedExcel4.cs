using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.IO;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// IOptimizedExcel offers methods for getting/setting cell data directly.
    /// It is not for user to use.
    /// </summary>
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IOptimizedExcel4 : IOptimizedExcel3
    {
        // set CellValue and CellFormula
        bool ExcelSetCellValueAndFormula(short sheet, int row, int col, object value, object styleInfo,
            BinaryReader rdr, BinaryReader rdrExtra, int rowFirst, int colFirst);
    }
}
