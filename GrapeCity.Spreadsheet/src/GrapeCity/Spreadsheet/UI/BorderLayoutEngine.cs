namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Lays out the cell borders and grid lines of one sheet area (cells, headers or footer) for a pass of
    /// painting at a zoom: the painter takes it between <see cref="StartPainting"/> and <see cref="StopPainting"/>.
    /// </summary>
    public partial class BorderLayoutEngine
    {
        public BorderLayoutEngine(Worksheet worksheet, double zoom, bool rightToLeft, bool enhancedZeroSizeIndicator)
        {
            Worksheet = worksheet;
            Zoom = zoom;
            RightToLeft = rightToLeft;
            EnhancedZeroSizeIndicator = enhancedZeroSizeIndicator;
            PaintGridlines = true;
        }

        public Worksheet Worksheet { get; }

        public double Zoom { get; }

        public bool RightToLeft { get; }

        /// <summary>True when hidden (zero-size) rows and columns show as a double line.</summary>
        public bool EnhancedZeroSizeIndicator { get; }

        /// <summary>False for areas whose grid lines the host paints itself (headers).</summary>
        public bool PaintGridlines { get; set; }

        /// <summary>True between <see cref="StartPainting"/> and <see cref="StopPainting"/>.</summary>
        public bool IsPainting { get; private set; }

        public void StartPainting() => IsPainting = true;

        public void StopPainting() => IsPainting = false;
    }
}
