using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Marks a BIFF8 reader host that takes the compound file's streams as they are read, without
    /// the compound file copying them first.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffRead8 : JalneFenBiffRead
    {
    }
}
