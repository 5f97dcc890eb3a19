namespace GrapeCity.CalcEngine
{
    /// <summary>AggregateFunction values as the callers name them.</summary>
    public enum AggregateFunction
    {
        Average = 0,
        Count = 1,
        CountA = 2,
        Maximum = 3,
        Median = 4,
        Minimum = 5,
        Sum = 6,
    }
}
