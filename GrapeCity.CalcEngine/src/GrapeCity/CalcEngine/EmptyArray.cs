namespace GrapeCity.CalcEngine
{
    /// <summary>The one empty array of a type.</summary>
    public static class EmptyArray<T>
    {
        public static readonly T[] Instance = new T[0];
    }
}
