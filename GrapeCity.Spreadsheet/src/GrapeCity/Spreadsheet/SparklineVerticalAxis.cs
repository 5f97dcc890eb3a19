namespace GrapeCity.Spreadsheet
{
    /// <summary>The vertical axis of a sparkline group: how its bounds are set.</summary>
    public sealed class SparklineVerticalAxis
    {
        public SparkScale MinScaleType { get; set; }

        public SparkScale MaxScaleType { get; set; }

        public double CustomMinScaleValue { get; set; }

        public double CustomMaxScaleValue { get; set; }
    }
}
