using System;
using System.ComponentModel;
using System.Security.Cryptography;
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
    public interface IOptimizedExcel3 : IOptimizedExcel2
    {
        /// <summary>
        /// Overload that takes separate value, style and formula counts instead of one count.
        /// </summary>
        void SetTableRowCount(object sheetView, int valueCount, int styleCount, int formulaCount);

        /// <summary>
        /// Same parameters as IOptimizedExcel2.ExcelSetRowInfo, but addressed by sheet view object
        /// instead of sheet index.
        /// </summary>
        bool ExcelSetRowInfo(object sheetView, int row, int colFirstDef, int colLastDefPlus1, int styleIndex, 
            double height, bool hidden, byte outlineLevel, bool collapsed, out object rowInfo);

        void ExcelSetErrorValue(TriCoord triCoord);
    }
}
