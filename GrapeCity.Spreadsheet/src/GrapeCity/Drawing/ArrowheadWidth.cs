namespace GrapeCity.Drawing
{
    /// <summary>The width of an arrowhead.</summary>
    public enum ArrowheadWidth
    {
        Default = 0,
        Narrow = 1,
        Medium = 2,
        Wide = 3,
    }
}
