namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A cell type a pivot table puts on its cells.</summary>
    public interface IPivotTableCellType
    {
        IPivotTable PivotTable { get; }
    }
}
