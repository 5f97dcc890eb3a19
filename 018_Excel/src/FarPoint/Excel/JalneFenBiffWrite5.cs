using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Marks a BIFF8 writer host of the fifth generation of the callbacks (no members of its own).
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffWrite5 : JalneFenBiffWrite4
    {
    }
}
