namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>One item (a distinct value) of a pivot field.</summary>
    public interface IPivotItem
    {
        string Name { get; }

        string Caption { get; }

        IPivotField Field { get; }

        bool Visible { get; set; }
    }
}
