namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A layer a host puts under the cell styles of a workbook (<see cref="Styles.AddLowLayerTableCompositor"/>): it fills in
    /// what the styles of a cell leave unset.
    /// </summary>
    public interface IStyleLayerCompositor
    {
        /// <summary>Fills the unset parts of <paramref name="format"/> for the cell (row, column) of <paramref name="sheet"/>.</summary>
        void Compose(Worksheet sheet, int row, int column, ref StyleFormat format);
    }
}
