/*
 * Fill kinds for drawing shapes: solid, pattern, texture, picture, background and five shading
 * variants, with values 0 to 9.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum MsoFillType : int
    {
        MSO_FILL_SOLID = 0,
        MSO_FILL_PATTERN = 1,
        MSO_FILL_TEXTURE = 2,
        MSO_FILL_PICTURE = 3,
        MSO_FILL_SHADE = 4,
        MSO_FILL_SHADE_CENTER = 5,
        MSO_FILL_SHADE_SHAPE = 6,
        MSO_FILL_SHADE_SCALE = 7,
        MSO_FILL_SHADE_TITLE = 8,
        MSO_FILL_BACKGROUND = 9,
    }
}
