namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The formulas of a pivot table's calculated items.</summary>
    public interface IPivotFormulas
    {
        int Count { get; }
    }
}
