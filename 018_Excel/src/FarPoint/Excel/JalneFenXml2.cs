using System;


namespace FarPoint.Excel
{
    /// <summary>
    /// Adds position conversion and error values on top of the XML contract.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenXml2 : JalneFenXml
    {
        /// <summary>
        /// Converts an index plus an offset into a position along the rows or the columns, as
        /// isRowOffset picks.
        /// </summary>
        double ExcelGetBasedIndexPosition(short sheet, int index, int offsetIndex, bool isRowOffset);
        
        /// <summary>
        /// Get the error value from the given string.
        /// </summary>
        /// <param name="errorText">The string value which represents the error value.</param>
        /// <returns>Return the error value.</returns>
        object GetErrorValue(string errorText);

        /// <summary>
        /// Set the sheet view column count.
        /// The sheet view column count represent the column count of the sheet view -without the column header..
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet in the spreadsheet.</param>
        /// <param name="columnCount">The column count of the sheet view.</param>
        void SetSheetViewColumnCount(int sheetIndex, int columnCount);
    }
}
