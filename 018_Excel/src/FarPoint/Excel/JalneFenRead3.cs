using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Adds sticky note shapes, each tied to the cell that holds the note.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.CLSCompliant(false)]
    public interface JalneFenRead3 : JalneFenRead
    {
        /// <summary>
        /// Set the excel shape information...
        /// </summary>
        /// <param name="sheet">The index of the sheet in the spreadsheet.</param>
        /// <param name="excelShape">The excel shape info.</param>
        /// <param name="row">The row index of the excel shape.</param>
        /// <param name="col">The column index of the excel shape.</param>
        void ExcelSetStickyNoteShapeInfo(short sheet, ExcelShape excelShape, int row, int col);
    }
}
