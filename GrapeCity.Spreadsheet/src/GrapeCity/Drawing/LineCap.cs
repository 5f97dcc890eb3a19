namespace GrapeCity.Drawing
{
    /// <summary>LineCap values as the callers name them.</summary>
    public enum LineCap
    {
        ArrowAnchor = 0,
        Custom = 1,
        DiamondAnchor = 2,
        Flat = 3,
        NoAnchor = 4,
        Round = 5,
        RoundAnchor = 6,
        Square = 7,
    }
}
