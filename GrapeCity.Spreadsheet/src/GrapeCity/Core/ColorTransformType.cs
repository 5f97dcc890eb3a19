namespace GrapeCity.Core
{
    /// <summary>A change a scheme colour applies to its base colour.</summary>
    public enum ColorTransformType
    {
        Alpha = 0,
        Lum = 1,
        LumMod = 2,
        LumOff = 3,
        Shade = 4,
        Tint = 5,
    }
}
