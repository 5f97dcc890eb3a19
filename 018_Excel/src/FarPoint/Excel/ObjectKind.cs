using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum ObjectKind : short
    {
        /// <summary>
        /// Axis parent rec
        /// </summary>
        AxisGroup = 0x0000,

        /// <summary>
        /// Values are not contiguous: 0x01, 0x03, 0x08 and 0x0B have no member, so casting any of
        /// those yields an unnamed value.
        /// </summary>
        AttachedLabel = 0x0002,

        /// <summary>
        /// Axis sub record
        /// </summary>
        Axis = 0x0004,
        ChartGroup = 0x0005,

        /// <summary>
        /// Data Table
        /// </summary>
        Dat = 0x0006,

        Frame = 0x0007,
        Legend = 0x0009,

        /// <summary>
        /// Legend exception
        /// </summary>
        LegendException = 0x000A,
        Series = 0x000C,

        Sheet = 0x000D,

        /// <summary>
        /// Data point properties for series.
        /// </summary>
        DataFormat = 0x000E,

        /// <summary>
        /// drop bar formatting properties
        /// </summary>
        DropBar = 0x000F,

        /// <summary>
        /// Continues directly after DropBar (0x0F), with 0x10 to 0x12.
        /// </summary>
        AttachedLabelRule = 0x10,

        FONTLISTRULE = 0x11,

        DFTTEXTRULE = 0x12,
    }
}
