namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The pivot tables of a sheet.</summary>
    public interface IPivotTables
    {
        int Count { get; }

        IPivotTable this[int index] { get; }
    }
}
