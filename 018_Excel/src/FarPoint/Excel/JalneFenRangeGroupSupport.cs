/*
 * Reads and writes per-sheet grouping options, namely whether summary rows sit below and summary
 * columns sit to the right, using the same two booleans in both directions.
 */
using System;


namespace FarPoint.Excel
{
    /// <summary>
    /// JalneFenRangeGroupSupport
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenRangeGroupSupport
    {
        bool ExcelGetRangeGroupOption(short sheet, out bool fRowSumsBelow, out bool fColSumsRight);

        bool ExcelSetRangeGroupButton(short sheet, bool SummaryRowBelow, bool SummaryColumnRight);

    }
}
