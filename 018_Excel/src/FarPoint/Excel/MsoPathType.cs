/*
 * Segment kinds of a shape path, numbered implicitly from 0 starting with LineTo.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum MsoPathType : byte
    {
        LineTo,

        CurveTo,

        MoveTo,

        Close,

        End,

        Escape,

        ClientEscape,
    }
}
