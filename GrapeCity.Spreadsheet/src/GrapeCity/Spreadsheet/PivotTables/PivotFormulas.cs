namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The formulas of a pivot table's calculated items (calculated items are not supported: none).</summary>
    public sealed class PivotFormulas : IPivotFormulas
    {
        public int Count => 0;
    }
}
