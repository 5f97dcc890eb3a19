/*
 * Lists the supported screen DPI settings; each member's value is its dots per inch, so casting to
 * int yields 96 through 480.
 */
using System.ComponentModel;

namespace FarPoint.Win.DPISupporting
{
    /// <summary>
    /// Define DPI mode.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum DPISupportingMode
    {
        DPI96 = 96,
        DPI120 = 120,
        DPI144 = 144,
        DPI192 = 192,
        DPI240 = 240,
        DPI288 = 288,
        DPI384 = 384,
        DPI480 = 480,
    }
}
