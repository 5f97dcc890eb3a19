namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Specifies how the values of a chart data field are read: as numbers (series values), as
    /// text (category and series names), or as the positions 1, 2, 3... of the points (the
    /// categories of a series type that has no category names).
    /// </summary>
    public enum SegmentDataType
    {
        Number,
        Text,
        AutoIndex
    }
}
