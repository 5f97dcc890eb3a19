using GrapeCity.Core;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>A shadow inside a shape: its colour, blur radius, distance and direction, scaling and skew.</summary>
    public class InnerShadowEffect : Effect
    {
        public SchemeColor Color { get; set; }

        public bool Visible { get; set; } = true;

        public double Radius { get; set; }

        public double Distance { get; set; }

        /// <summary>The direction in degrees.</summary>
        public double Direction { get; set; }

        public double HorizontalScalingFactor { get; set; } = 1;

        public double VerticalScalingFactor { get; set; } = 1;

        public double HorizontalSkew { get; set; }

        public double VerticalSkew { get; set; }

        public RectAlignment Alignment { get; set; }

        public bool RotateWithShape { get; set; } = true;

        protected override double Extent => 0;
    }
}
