/*
 * Positioning mode codes as short values; no member uses 0x0004, so MDCHART is 5.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum PositionMode : short
    {
        MDFX = 0x0000,
        MDABS = 0x0001,
        MDPARENT = 0x0002,
        MDKTH = 0x0003,
        MDCHART = 0x0005,
    }
}
