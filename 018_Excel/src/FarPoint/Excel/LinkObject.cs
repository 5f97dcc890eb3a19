using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of object to link the Label that defines the number format.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum LinkObject : int
    {
        /// <summary>
        /// Values skip 5, 6 and 8 to 14, so do not assume a contiguous range.
        /// </summary>
        None = 0,
        Chart = 1,
        ValueAxis = 2,
        CategoryAxis = 3,
        SeriesOrDataPoints = 4,
        SeriesAxis = 7,
        UnitLabel = 15
    }
}
