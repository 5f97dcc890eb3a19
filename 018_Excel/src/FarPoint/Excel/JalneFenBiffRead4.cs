using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Marks a BIFF8 reader host of the fourth generation of the callbacks (no members of its own).
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffRead4 : JalneFenBiffRead3
    {
    }
}
