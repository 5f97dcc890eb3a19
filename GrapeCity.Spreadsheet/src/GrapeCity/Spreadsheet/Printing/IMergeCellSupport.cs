namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>Finds merged cells for printing.</summary>
    public interface IMergeCellSupport
    {
        /// <summary>The merged block holding (row, column), if any.</summary>
        bool FindMergedCell(Worksheet worksheet, int row, int column, out Reference mergedCell, out bool alternateCellOfMerged);
    }
}
