namespace GrapeCity.Drawing.Effects
{
    /// <summary>A fill laid over a shape's own fill.</summary>
    public class FillOverlayEffect : Effect
    {
        public Brush Fill { get; set; }
    }
}
