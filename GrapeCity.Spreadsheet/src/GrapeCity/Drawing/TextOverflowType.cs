namespace GrapeCity.Drawing
{
    /// <summary>TextOverflowType values as the callers name them.</summary>
    public enum TextOverflowType
    {
        Clip = 0,
        Ellipsis = 1,
        Overflow = 2,
    }
}
