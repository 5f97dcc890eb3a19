/*
 * Shape path kinds 0 to 4: open or closed lines, open or closed curves, or a complex path.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The shape path type.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum MsoShapePath : int
    {
        MSO_SHAPE_LINES = 0,
        MSO_SHAPE_LINES_CLOSED = 1,
        MSO_SHAPE_CURVES = 2,
        MSO_SHAPE_CURVES_CLOSED = 3,
        MSO_SHAPE_COMPLEX = 4,
    }
}
