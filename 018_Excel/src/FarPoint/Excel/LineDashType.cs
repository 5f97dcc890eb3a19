/*
 * Dash patterns for lines, running from solid through the long and system variants, with explicit
 * values 0 to 10.
 */
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The dash style of a line.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LineDashType : int
    {
        solid = 0,
        dot = 1,
        dash = 2,
        lgDash = 3,
        dashDot = 4,
        lgDashDot = 5,
        lgDashDotDot = 6,
        sysDash = 7,
        sysDot = 8,
        sysDashDot = 9,
        sysDashDotDot = 10,
    }
}
