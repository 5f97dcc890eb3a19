using System;
using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Excel
{
    /// <summary>
    /// Adds the sheet index of each defined name to what the BIFF8 writer asks for.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite2 : JalneFenBiffWrite
    {
        /// <summary>Like JalneFenWrite.ExcelGetNames, also filling sheetIndexes with each name's sheet (-1 for the workbook).</summary>
        bool ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames, List<short> sheetIndexes);
    }
}
