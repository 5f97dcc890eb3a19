namespace GrapeCity.Drawing
{
    /// <summary>ArrowheadStyle values as the callers name them.</summary>
    public enum ArrowheadStyle
    {
        None = 0,
        Arrow = 1,
        Diamond = 2,
        Open = 3,
        Oval = 4,
        Stealth = 5,
    }
}
