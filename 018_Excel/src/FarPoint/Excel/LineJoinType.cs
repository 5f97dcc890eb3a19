using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    ///  The type of line joins between two lines for lines with thick values.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LineJoinType : int
    {
        /// <summary>
        ///  the corners of the two lines are joined with a circular line join.
        /// </summary>
        rnd,

        /// <summary>
        /// the corners of the two lines are joined square corners.
        /// </summary>
        Bevel,

        /// <summary>
        /// the corners of the two lines are joined forming a tapered corner.
        /// </summary>
        Miter,
    }
}
