namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Specifies how the values of a chart data field are read: as numbers (series values) or as
    /// text (category and series names).
    /// </summary>
    public enum SegmentDataType
    {
        Number,
        Text
    }
}
