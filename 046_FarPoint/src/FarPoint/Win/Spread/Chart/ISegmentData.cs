namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// One piece of the data of a chart data field: a list of values (a cell range, an array of
    /// constants or a single string).
    /// </summary>
    public interface ISegmentData
    {
        /// <summary>Gets the number of values.</summary>
        int Count { get; }

        /// <summary>Gets the value at the index.</summary>
        object GetValue(int index);

        /// <summary>Occurs when the values change.</summary>
        event SegmentDataChangedEventHandler DataChanged;
    }
}
