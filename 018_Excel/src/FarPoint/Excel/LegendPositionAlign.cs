using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The method the legend is aligned when LegendPosition is not LegendPosition.None.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LegendPositionAlign : int
    {
        /// <summary>
        /// Align legend to the minimum edge of the plot area, left or top.
        /// </summary>
        Min,

        /// <summary>
        /// Align legend to the center of the plot area.
        /// </summary>
        Center,

        /// <summary>
        /// Align legend to the maximum edge of the plot area, right or bottom.
        /// </summary>
        Max,
    }
}
