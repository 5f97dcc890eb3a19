using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Supplies what the BIFF8 writer puts into a .xls workbook stream.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite : JalneFenWrite
    {
    }
}
