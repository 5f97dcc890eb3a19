namespace GrapeCity.Drawing
{
    /// <summary>How the text of a shape sits in it: insets, anchoring, wrapping, overflow and rotation.</summary>
    public class TextBodyProperties
    {
        /// <summary>The space between the shape's edges and its text (pixels; shares of the size with <see cref="IsUsingPercentage"/>).</summary>
        public double InsetLeft { get; set; }

        public double InsetTop { get; set; }

        public double InsetRight { get; set; }

        public double InsetBottom { get; set; }

        public bool IsUsingPercentage { get; set; }

        public Spreadsheet.Drawing.VerticalAnchor VerticalAnchor { get; set; } = Spreadsheet.Drawing.VerticalAnchor.Top;

        /// <summary>True when the text block is centred horizontally in the shape.</summary>
        public bool HorizontalCenter { get; set; }

        public bool WrapText { get; set; } = true;

        public TextOverflowType HorizontalOverflow { get; set; } = TextOverflowType.Overflow;

        public TextOverflowType VerticalOverflow { get; set; } = TextOverflowType.Overflow;

        /// <summary>The turn of the text, in degrees.</summary>
        public double Rotation { get; set; }

        /// <summary>How the text runs (horizontal, turned up or down, stacked).</summary>
        public Spreadsheet.Drawing.TextOrientation VerticalText { get; set; }
    }
}
