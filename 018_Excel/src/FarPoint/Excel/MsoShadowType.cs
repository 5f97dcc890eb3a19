/*
 * Shadow kinds for drawing shapes, with explicit int values 0 to 5, where offset is 0.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum MsoShadowType : int
    {
        MSO_SHADOW_OFFSET = 0,
        MSO_SHADOW_DOUBLE = 1,
        MSO_SHADOW_RICH = 2,
        MSO_SHADOW_SHAPE = 3,
        MSO_SHADOW_DRAWING = 4,
        MSO_SHADOW_EMBOSSORENGRAVE = 5,
    }
}
