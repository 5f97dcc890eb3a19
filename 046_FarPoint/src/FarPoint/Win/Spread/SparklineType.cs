namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Types of sparkline chart.
    /// </summary>
    public enum SparklineType
    {
        Column,
        Line,
        Winloss
    }
}
