using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// A BIFF8 writer host of the fifth generation of the callbacks: it gives the pictures of its image cells.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite5 : JalneFenBiffWrite4
    {
        /// <summary>The pictures of a sheet's image cells as shapes, each naming its cell and sheet.</summary>
        ExcelShape[] ExcelGetImageCellAsShape(int sheetIndex);
    }
}
