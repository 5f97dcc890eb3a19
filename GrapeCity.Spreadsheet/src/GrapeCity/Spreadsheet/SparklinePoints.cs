/*
 * Holds one SparklinePoint for each kind of marked point. The properties are get-only, so callers
 * change Visible and Color on these objects instead of replacing them.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>The points of a sparkline group that can be marked.</summary>
    public sealed class SparklinePoints
    {
        /// <summary>
        /// First, last, high and low all start with the colour that SparklineSetting gives
        /// FirstColor, LastColor, HighColor and LowColor. All six start hidden.
        /// </summary>
        public SparklinePoint Firstpoint { get; } = new SparklinePoint { Color = Color.FromArgb(0x95, 0xB3, 0xD7) };

        public SparklinePoint Lastpoint { get; } = new SparklinePoint { Color = Color.FromArgb(0x95, 0xB3, 0xD7) };

        public SparklinePoint Highpoint { get; } = new SparklinePoint { Color = Color.FromArgb(0x95, 0xB3, 0xD7) };

        public SparklinePoint Lowpoint { get; } = new SparklinePoint { Color = Color.FromArgb(0x95, 0xB3, 0xD7) };

        /// <summary>
        /// Negative starts with SparklineSetting's NegativeColor default. Markers starts with the
        /// default that SeriesColor and MarkersColor share.
        /// </summary>
        public SparklinePoint Negative { get; } = new SparklinePoint { Color = Color.FromArgb(0xC0, 0x50, 0x4D) };

        public SparklinePoint Markers { get; } = new SparklinePoint { Color = Color.FromArgb(0x24, 0x40, 0x62) };
    }
}
