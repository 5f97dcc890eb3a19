namespace GrapeCity.Spreadsheet
{
    /// <summary>A kind of point of a sparkline (first, last, high, low, negative, markers): whether it shows and its colour.</summary>
    public sealed class SparklinePoint
    {
        public bool Visible { get; set; }

        public Color Color { get; set; }
    }
}
