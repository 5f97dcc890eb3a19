namespace GrapeCity.Core
{
    /// <summary>The kind of value of a custom document property.</summary>
    public enum DocumentPropertyType
    {
        Text = 0,
        Long = 1,
        Float = 2,
        Boolean = 3,
        DateTime = 4,
    }
}
