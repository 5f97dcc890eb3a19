/*
 * Byte codes for picture formats; the values jump from 7 to 17, so TIFF and CMYK JPEG do not
 * follow on from the rest.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum MSOBLIPTYPE : byte
    {
        msoblipERROR = 0,
        msoblipUNKNOWN = 1,
        msoblipEMF = 2,
        msoblipWMF = 3,
        msoblipPICT = 4,
        msoblipJPEG = 5,
        msoblipPNG = 6,
        msoblipDIB = 7,
        msoblipTIFF = 17,
        msoblipCMYKJPEG = 18,
    }
}
