using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Excel
{
    /// <summary>
    /// Adds the sheet index of each defined name and the lists of the cells to what the BIFF8
    /// writer asks for.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite2 : JalneFenBiffWrite
    {
        /// <summary>Like JalneFenWrite.ExcelGetNames, also filling sheetIndexes with each name's sheet (-1 for the workbook).</summary>
        bool ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames, List<short> sheetIndexes);
        /// <summary>
        /// The lists of a sheet's cells: for each list its items (a string array), the ranges it
        /// applies to (rows and columns, each an ArrayList of {first, last} pairs) and whether a
        /// value outside it may be entered.
        /// </summary>
        void ExcelGetValidationData(int sheetIndex, ArrayList items, ArrayList rows, ArrayList columns, ArrayList editable);
    }
}
