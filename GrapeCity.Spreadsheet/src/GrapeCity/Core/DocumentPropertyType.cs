namespace GrapeCity.Core
{
    /// <summary>DocumentPropertyType values as the callers name them.</summary>
    public enum DocumentPropertyType
    {
        Boolean = 0,
        DateTime = 1,
        Float = 2,
        Long = 3,
        Text = 4,
    }
}
