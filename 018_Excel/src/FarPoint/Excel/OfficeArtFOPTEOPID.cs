/*
 * Property IDs for OfficeArt shape property entries, grouped in ranges: text near 0x0080, picture
 * at 0x0104, geometry from 0x0140 to 0x0155, fill from 0x0180 to 0x01BF, line from 0x01C0 to
 * 0x01FF, shadow from 0x0200 to 0x023F, and shape name and hidden from 0x0380.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// An enumeration representing office art record extended optional property ID.
    /// The enum is not for user to use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    [CLSCompliantAttribute(false)]
    public enum OfficeArtFOPTEOPID : ushort
    {
        ROTATE_ANGLE = 0x0004,

        /// <summary>
        /// Like the other IDs whose names start with F, such as 0x00BF, 0x01BF, 0x01FF, 0x023F and
        /// 0x03BF, this one is the last ID of its group.
        /// </summary>
        PROTECTION_BOOLEAN_PROPERTY = 0x007F,
        TEXT_ID = 0x0080,

        ANCHOR_TEXT = 0x0087,
        TEXT_DIR = 0x008B,

        F_FIT_TEXT_TO_SHAPE = 0x00BF,

        G_TEXT_UNICODE = 0x00C0,
        G_TEXT_SIZE = 0x00C3,
        G_TEXT_FONT = 0x00C5,
        G_TEXT_F_STRIKE_THROUGH = 0x00FF,

        PIC_BLIP_ID = 0x0104,
        PIC_BLIP_FILE_NAME = 0x0105,

        GEO_LEFT = 0x0140,
        GEO_TOP = 0x0141,
        GEO_RIGHT = 0x0142,
        GEO_BOTTOM = 0x0143,
        /// <summary>
        /// Geometry group: 0x0140 to 0x0143 are the four edges, followed by the path, the vertices
        /// and the segment info.
        /// </summary>
        SHAPE_PATH = 0x0144,
        P_VERTICES = 0x0145,
        P_SEGMENT_INFO = 0x0146,

        P_ADJUSTHANDLES = 0x0155,

        /// <summary>
        /// The fill group starts at 0x0180; its IDs run one after another up to 0x019C and then
        /// step by 2 for the extended colours.
        /// </summary>
        FILL_TYPE = 0x0180,
        FILL_COLOR = 0x0181,
        FILL_OPACITY = 0x0182,
        FILL_BACK_COLOR = 0x0183,
        FILL_BACK_OPACITY = 0x0184,
        Fill_CRMOD = 0x0185,
        BLIP_ID = 0x0186,
        BLIP_NAME = 0x0187,
        BLIP_FLAGS = 0x0188,
        FILL_WIDTH = 0x0189,
        FILL_HEIGHT = 0x018A,
        FILL_ANGLE = 0x018B,
        FILL_FOCUS = 0x018C,
        FILL_TO_LEFT = 0x018D,
        FILL_TO_TOP = 0x018E,
        FILL_TO_RIGHT = 0x018F,
        FILL_TO_BOTTOM = 0x0190,
        FILL_RECT_LEFT = 0x0191,
        FILL_RECT_TOP = 0x0192,
        FILL_RECT_RIGHT = 0x0193,
        FILL_RECT_BOTTOM = 0x0194,
        FILL_DZTYPE = 0x0195,
        FILL_SHAPE_PRESET = 0x0196,
        FILL_SHADE_COLORS = 0x0197,
        FILL_ORIGINX = 0x0198,
        FILL_ORIGINY = 0x0199,
        FILL_SHAPE_ORIGINX = 0x019A,
        FILL_SHAPE_ORIGINY = 0x019B,
        FILL_SHADE_TYPE = 0x019C,
        FILL_COLOR_EXT = 0x019E,
        FILL_COLOR_EXT_MOD = 0x01A0,
        FILL_BACK_COLOR_EXT = 0x01A2,
        FILL_BACK_COLOR_EXT_MOD = 0x01A4,

        F_NO_FILL_HIT_TEST = 0x01BF,

        /// <summary>
        /// The line group starts here; its values jump from 0x01C1 to 0x01CB and again around
        /// 0x01CE.
        /// </summary>
        LINE_COLOR = 0x01C0,
        LINEOPACITY = 0x01C1,
        LINE_WIDTH = 0x01CB,
        LINE_DASHING = 0x01CE,
        LINE_START_ARROW_HEAD = 0x01D0,
        LINE_END_ARROW_HEAD = 0x01D1,

        F_NO_LINE_DRAW_DASH = 0x01FF,
        /// <summary>
        /// The shadow group starts at 0x0200; no member uses 0x0202 or 0x0203.
        /// </summary>
        SHADOW_TYPE = 0x0200,
        SHADOW_COLOR = 0x0201,

        SHADOW_OPACITY = 0x0204,
        SHADOW_OFFSET_X = 0x0205,
        SHADOW_OFFSET_Y = 0x0206,
        SHADOW_SECOND_OFFSET_X = 0x0207,
        SHADOW_SECOND_OFFSET_Y = 0x0208,

        F_SHADOW_OBSCURED = 0x023F,

        NAME = 0x0380,
        FHIDDEN = 0x03BF,

    }
}
