namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>How a border line style is stroked: pen width and dash patterns (in pen widths; null = solid).</summary>
    public class BorderLineData
    {
        public BorderLineData(double drawingThickness, double[] middleDash, double[] farDash)
        {
            DrawingThickness = drawingThickness;
            MiddleDash = middleDash;
            FarDash = farDash;
        }

        /// <summary>The width of the pen of one stroke.</summary>
        public double DrawingThickness { get; }

        /// <summary>The dash pattern of the (only or second) stroke.</summary>
        public double[] MiddleDash { get; }

        /// <summary>The dash pattern of the outer stroke of a two-stroke line (slanted dash-dot).</summary>
        public double[] FarDash { get; }
    }
}
