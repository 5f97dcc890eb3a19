/*
 * Extends JalneFenRead with a getter and setter for each sheet's view column count and a
 * parameterless ReformatSpanBorders step.
 */
using System;

using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenRead2 : JalneFenRead
    {
        void SetSheetViewColumnCount(int sheetIndex, int columnCount);
        int GetSheetViewColumnCount(int sheetIndex);

        void ReformatSpanBorders();

    }

}
