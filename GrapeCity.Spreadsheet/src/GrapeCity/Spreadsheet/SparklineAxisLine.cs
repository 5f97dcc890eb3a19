namespace GrapeCity.Spreadsheet
{
    /// <summary>The line of a sparkline axis.</summary>
    public sealed class SparklineAxisLine
    {
        public bool Visible { get; set; }

        public Color Color { get; set; } = Color.FromArgb(0, 0, 0);
    }
}
