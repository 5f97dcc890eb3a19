namespace GrapeCity.Core
{
    /// <summary>Adjustments applied to a theme colour.</summary>
    public enum ColorTransformType
    {
        Alpha = 0,
        Lum = 1,
        LumMod = 2,
        LumOff = 3,
        Dark = 4,
    }
}
