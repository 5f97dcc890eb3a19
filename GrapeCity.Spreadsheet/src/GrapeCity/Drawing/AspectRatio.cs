namespace GrapeCity.Drawing
{
    /// <summary>AspectRatio values as the callers name them.</summary>
    public enum AspectRatio
    {
        ExpandToFill = 0,
        KeepRatio = 1,
        OriginalSize = 2,
        Uniform = 3,
        UniformToFill = 4,
    }
}
