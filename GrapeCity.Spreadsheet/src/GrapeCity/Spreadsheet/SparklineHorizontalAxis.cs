namespace GrapeCity.Spreadsheet
{
    /// <summary>The horizontal axis of a sparkline group.</summary>
    public sealed class SparklineHorizontalAxis
    {
        public SparklineAxisLine Axis { get; } = new SparklineAxisLine();

        /// <summary>True when the points are placed by the dates of the group's date range.</summary>
        public bool IsDateAxis { get; set; }

        public bool RightToLeftPlotOrder { get; set; }
    }
}
