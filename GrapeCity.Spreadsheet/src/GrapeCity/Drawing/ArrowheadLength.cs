namespace GrapeCity.Drawing
{
    /// <summary>The length of an arrowhead.</summary>
    public enum ArrowheadLength
    {
        Default = 0,
        Short = 1,
        Medium = 2,
        Long = 3,
    }
}
