namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A piece of the data of a chart data field seen as a matrix of rows and columns.
    /// </summary>
    public interface ISegmentMatrixData
    {
        int RowCount { get; }

        int ColumnCount { get; }

        object GetValue(int row, int column);

        /// <summary>Occurs when the values change.</summary>
        event SegmentDataChangedEventHandler DataChanged;
    }
}
