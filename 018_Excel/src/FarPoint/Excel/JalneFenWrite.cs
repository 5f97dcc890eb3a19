using System;
using System.Collections;
using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// Supplies what is written to a workbook file, whatever its format; the host (the grid or the
    /// web control) answers these calls from its sheets.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenWrite
    {
        bool ExcelGetSheetCount(ref short sheetCount);
        /// <summary>The sheet's name; hidden comes back set for hidden sheets.</summary>
        string ExcelGetSheetInfo(short sheetIndex, ref bool hidden);
        /// <summary>The used size of the sheet: the column count and the row count.</summary>
        bool ExcelGetDimensions(short sheetIndex, ref int columnCount, ref int rowCount);
        /// <summary>Fills cellCoord with the cells that hold something and, when the other lists are given, their values, formulas and style indexes.</summary>
        bool ExcelGetCellInfo(short sheetIndex, ArrayList cellCoord, ArrayList cellValue, ArrayList cellFormula, ArrayList formatIndex);
        /// <summary>The formula of a cell as parsed expression bytes and extra bytes.</summary>
        ArrayList ExcelGetCellFormula(short sheetIndex, int row, int column, object formula);
        /// <summary>True when value is a calc error; errorValue comes back as its BIFF error code.</summary>
        bool ExcelIsCalcError(object value, ref short errorValue);
        bool ExcelGetExternNames(ArrayList externNames);
        bool ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames);
        bool ExcelGetPrintTitles(short sheetIndex, ref int row, ref int column, ref int rowCount, ref int columnCount);
        bool ExcelGetSelectionList(short sheetIndex, ArrayList selectionList, ref Point activeCell, ref byte pane);
        void Finish();
    }
}
