namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The filters of a pivot field.</summary>
    public interface IPivotFilters
    {
        int Count { get; }

        IPivotFilter this[int index] { get; }
    }
}
