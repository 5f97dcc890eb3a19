namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Types of sparkline chart.
    /// </summary>
    public enum SparklineType
    {
        Column,
        Line,
        Winloss,
        /// <summary>
        /// No type: where a type is asked for, any type matches.
        /// </summary>
        Invalid = -1
    }
}
