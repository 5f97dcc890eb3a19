/*
 * Byte codes 0 to 22 that name escape segments: arc and ellipse forms, a quadratic Bezier, line
 * and curve vertex kinds, freeform, switches for no fill and no line, and fill and line colour
 * settings.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// This value specifies an escape segment of the shape. 
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum MsoPathEscape : byte
    {
        Extension = 0,
        AngleEllipseTo = 1,
        AngleEllipse = 2,
        ArcTo = 3,
        Arc = 4,
        ClockwiseArcTo = 5,
        ClockwiseArc = 6,
        EllipticalQuadrantX = 7,
        EllipticalQuadrantY = 8,
        QuadraticBezier = 9,
        NoFill = 10,
        Noline = 11,
        AutoLine = 12,
        AutoCurve = 13,
        CornerLine = 14,
        CornerCurve = 15,
        SmoothLine = 16,
        SmoothCurve = 17,
        SymmetricLine = 18,
        SymmetricCurve = 19,
        Freeform = 20,
        FillColor = 21,
        LineColor = 22,
    }
}
