namespace GrapeCity.Drawing
{
    /// <summary>PenAlignment values as the callers name them.</summary>
    public enum PenAlignment
    {
        Center = 0,
        Inset = 1,
        Outset = 2,
    }
}
