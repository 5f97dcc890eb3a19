/*
 * Line styles numbered implicitly from 0, so Solid is 0 and None is 5; reordering the members
 * shifts every later value.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LineStyle : short
    {
        Solid,
        Dash,
        Dot,
        Dash_dot,
        Dash_dot_dot,
        None,
        Dark_Gray_Pattern,
        Medium_Gray_Pattern,
        Light_Gray_Pattern,
    }
}
