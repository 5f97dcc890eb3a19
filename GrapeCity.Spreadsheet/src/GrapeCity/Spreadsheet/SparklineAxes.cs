namespace GrapeCity.Spreadsheet
{
    /// <summary>The axes of a sparkline group.</summary>
    public sealed class SparklineAxes
    {
        public SparklineHorizontalAxis Horizontal { get; } = new SparklineHorizontalAxis();

        public SparklineVerticalAxis Vertical { get; } = new SparklineVerticalAxis();
    }
}
