using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles an aggregation.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The aggregation data.</param>
    [Serializable]
    public delegate void AggregateEventHandler(object sender, AggregateArgs e);

    /// <summary>
    /// Specifies the kind of aggregation of a cell.
    /// </summary>
    public enum AggregationType
    {
        /// <summary>
        /// None is -1, so the enum default of zero is Custom, not None. A value that was never
        /// assigned therefore reads as Custom.
        /// </summary>
        None = -1,
        Custom = 0,
        Avg = 1,
        Count = 2,
        CountA = 3,
        Max = 4,
        Min = 5,
        Product = 6,
        StDev = 7,
        StDevP = 8,
        Sum = 9,
        Var = 10,
        VarP = 11,
        /// <summary>
        /// Each IgnoreHidden kind is its plain kind plus 100. For example, SumIgnoreHidden 109 is
        /// Sum 9 plus 100. Keep that offset when adding a kind to either group.
        /// </summary>
        AvgIgnoreHidden = 101,
        CountIgnoreHidden = 102,
        CountAIgnoreHidden = 103,
        MaxIgnoreHidden = 104,
        MinIgnoreHidden = 105,
        ProductIgnoreHidden = 106,
        StDevIgnoreHidden = 107,
        StDevPIgnoreHidden = 108,
        SumIgnoreHidden = 109,
        VarIgnoreHidden = 110,
        VarPIgnoreHidden = 111,
    }

    /// <summary>
    /// Provides the support for cell aggregation.
    /// </summary>
    public interface IAggregationSupport
    {
        /// <summary>
        /// Sets the aggregation type of the specified cell.
        /// </summary>
        void SetCellAggregationType(int row, int col, AggregationType type);

        /// <summary>
        /// Sets the aggregation format of the specified cell.
        /// </summary>
        void SetCellAggregationFormat(int row, int col, string format);

        /// <summary>
        /// Gets the aggregation type of the specified cell.
        /// </summary>
        AggregationType GetCelAggregationType(int row, int col);

        /// <summary>
        /// Gets the aggregation format of the specified cell.
        /// </summary>
        string GetCellAggregationFormat(int row, int col);
    }
}
