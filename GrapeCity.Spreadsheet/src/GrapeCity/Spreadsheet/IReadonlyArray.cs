namespace GrapeCity.Spreadsheet
{
    /// <summary>Items that can be read but not changed.</summary>
    public interface IReadonlyArray<T> : System.Collections.Generic.IEnumerable<T>
    {
        int Length { get; }

        T this[int index] { get; }
    }
}
