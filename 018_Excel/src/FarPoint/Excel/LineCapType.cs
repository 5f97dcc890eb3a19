using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The type of line ending cap.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LineCapType : int
    {
        /// <summary>
        /// specifies a rounded cap.
        /// </summary>
        rnd,

        /// <summary>
        /// specifies a square cap.
        /// </summary>
        sq,

        /// <summary>
        /// specifies a flat cap.
        /// </summary>
        flat,
    }
}
