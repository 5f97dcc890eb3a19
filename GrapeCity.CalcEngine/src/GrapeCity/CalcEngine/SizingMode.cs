namespace GrapeCity.CalcEngine
{
    /// <summary>SizingMode values as the callers name them.</summary>
    public enum SizingMode
    {
        AutoSize = 0,
        Custom = 1,
        Stretch = 2,
    }
}
