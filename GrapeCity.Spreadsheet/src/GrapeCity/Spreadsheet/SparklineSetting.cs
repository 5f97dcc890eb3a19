/*
 * Holds a sparkline group's drawing options as plain properties with defaults. The colours start
 * as in SparklinePoints, every flag starts false, the manual bounds start at zero and LineWeight
 * starts at 0.75.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>How the sparklines of a group draw: colours of the series and marked points, axis bounds, blanks.</summary>
    public class SparklineSetting
    {
        public Color SeriesColor { get; set; } = Color.FromArgb(0x24, 0x40, 0x62);

        public Color NegativeColor { get; set; } = Color.FromArgb(0xC0, 0x50, 0x4D);

        public Color AxisColor { get; set; } = Color.FromArgb(0, 0, 0);

        public Color MarkersColor { get; set; } = Color.FromArgb(0x24, 0x40, 0x62);

        public Color FirstColor { get; set; } = Color.FromArgb(0x95, 0xB3, 0xD7);

        public Color LastColor { get; set; } = Color.FromArgb(0x95, 0xB3, 0xD7);

        public Color HighColor { get; set; } = Color.FromArgb(0x95, 0xB3, 0xD7);

        public Color LowColor { get; set; } = Color.FromArgb(0x95, 0xB3, 0xD7);

        /// <summary>
        /// Every Show flag defaults to false, so a new setting marks none of the points until one
        /// is turned on.
        /// </summary>
        public bool ShowFirst { get; set; }

        public bool ShowLast { get; set; }

        public bool ShowHigh { get; set; }

        public bool ShowLow { get; set; }

        public bool ShowNegative { get; set; }

        public bool ShowMarkers { get; set; }

        public bool DisplayXAxis { get; set; }

        public bool DisplayHidden { get; set; }

        public bool IsDateAxis { get; set; }

        public bool RightToLeft { get; set; }

        public double LineWeight { get; set; } = 0.75;

        public DisplayBlanksAs DisplayBlanksAs { get; set; }

        public SparkScale MinAxisType { get; set; }

        public SparkScale MaxAxisType { get; set; }

        /// <summary>
        /// ManualMin and ManualMax start at zero whatever MinAxisType and MaxAxisType hold.
        /// </summary>
        public double ManualMin { get; set; }

        public double ManualMax { get; set; }

        /// <summary>
        /// Makes a shallow copy with MemberwiseClone. Ungroup and Copy give each new group its own
        /// clone, so assigning a property on one group's setting leaves the old group's unchanged.
        /// </summary>
        public SparklineSetting Clone() => (SparklineSetting)MemberwiseClone();
    }
}
