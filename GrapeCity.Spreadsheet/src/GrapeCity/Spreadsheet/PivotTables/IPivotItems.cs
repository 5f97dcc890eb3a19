namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>Items of a pivot field.</summary>
    public interface IPivotItems
    {
        int Count { get; }

        IPivotItem this[int index] { get; }

        IPivotItem this[string name] { get; }
    }
}
