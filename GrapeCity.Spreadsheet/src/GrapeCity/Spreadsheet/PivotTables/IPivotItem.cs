namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>One item (a distinct value) of a pivot field.</summary>
    public interface IPivotItem
    {
        string Name { get; }

        string Caption { get; }

        IPivotField Field { get; }

        /// <summary>The item's place among its field's items.</summary>
        int Index { get; }

        bool Visible { get; set; }
    }
}
