namespace GrapeCity.Drawing.Effects
{
    /// <summary>Edges of a shape fading out over a radius.</summary>
    public class SoftEdgeEffect : Effect
    {
        public double Radius { get; set; }
    }
}
