using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Adds the conversion of a BIFF8 error code (BOOLERR, FORMULA result) to the host's error value.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenBiffRead3 : JalneFenBiffRead2
    {
        /// <summary>The host's error value for a BIFF8 error code (0x00 #NULL!, 0x07 #DIV/0!, 0x0F #VALUE!, 0x17 #REF!, 0x1D #NAME?, 0x24 #NUM!, 0x2A #N/A).</summary>
        object GetErrorValue(byte errorCode);
    }
}
