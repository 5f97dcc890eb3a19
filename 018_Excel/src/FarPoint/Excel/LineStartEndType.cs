using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The shape for the start arrow head. The arrow heads are defined in 
    /// terms of proportion of the width and height of the line with which they
    /// are used.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LineStartEndType : int
    {
        /// <summary>
        /// specifies no arrowhead.
        /// </summary>
        none,

        /// <summary>
        /// specifies a triangular arrowhead.
        /// </summary>
        triangle,

        /// <summary>
        /// specifies a stealth-style arrowhead.
        /// </summary>
        stealth,

        /// <summary>
        /// specifies a diamond shaped arrowhead.
        /// </summary>
        diamond,

        /// <summary>
        /// specifies an oval or round arrowhead.
        /// </summary>
        oval,

        /// <summary>
        /// specifies an open arrowhead.
        /// </summary>
        arrow,
    }
}
