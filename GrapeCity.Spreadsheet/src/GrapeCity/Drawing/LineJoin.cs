namespace GrapeCity.Drawing
{
    /// <summary>LineJoin values as the callers name them.</summary>
    public enum LineJoin
    {
        Bevel = 0,
        Miter = 1,
        Round = 2,
    }
}
