namespace GrapeCity.Drawing.Effects
{
    /// <summary>A shape drawn blurred over a radius (growing past its bounds with <see cref="Grow"/>).</summary>
    public class BlurEffect : Effect
    {
        public double Radius { get; set; }

        public bool Grow { get; set; } = true;

        protected override double Extent => Grow ? Radius : 0;
    }
}
