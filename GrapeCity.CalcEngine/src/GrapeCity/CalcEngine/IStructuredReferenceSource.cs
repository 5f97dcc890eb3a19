namespace GrapeCity.CalcEngine
{
    /// <summary>A sheet whose formulas name tables in structured references.</summary>
    public interface IStructuredReferenceSource
    {
        /// <summary>The table named <paramref name="name"/> in the workbook, or (name null) the one holding the cell (row, column); null when none.</summary>
        IStructuredObject FindTable(string name, int row, int column);
    }
}
