using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The type of line for compund lines.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LineCompoundType : int
    {
        /// <summary>
        /// specifies a single line.
        /// </summary>
        sng,

        /// <summary>
        /// the lines are double, and are of equal width.
        /// </summary>
        dbl,

        /// <summary>
        /// the lines are double, with the right or bottom line thick and the left or top line thin.
        /// </summary>
        thickThin,

        /// <summary>
        /// the lines are double, with the right or bottom line thin and the left or top line thick.
        /// </summary>
        thinThick,

        /// <summary>
        ///  the lines are triple, with a thin line, followed by a space, followed by a thick line.
        /// </summary>
        tri,
    }
}
