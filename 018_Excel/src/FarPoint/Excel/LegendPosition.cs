using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The position for drawing legend.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LegendPosition : int
    {
        /// <summary>
        /// None (0) means no legend; LegendPositionAlign applies only to the other values.
        /// </summary>
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 3,
        Right = 4,
        TopRight = 5,
    }
}
