using GrapeCity.Core;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>A coloured glow around a shape.</summary>
    public class GlowEffect : Effect
    {
        public SchemeColor Color { get; set; }

        public double Radius { get; set; }

        protected override double Extent => Radius;
    }
}
