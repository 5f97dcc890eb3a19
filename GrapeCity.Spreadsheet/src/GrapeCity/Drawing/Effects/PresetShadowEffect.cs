namespace GrapeCity.Drawing.Effects
{
    /// <summary>One of the preset shadows.</summary>
    public class PresetShadowEffect : OuterShadowEffect
    {
        public PresetShadow PresetShadow { get; set; }
    }
}
