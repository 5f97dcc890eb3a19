namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>Steps through the rows and columns printing shows (skipping hidden ones).</summary>
    public interface IWorksheetNavigator
    {
        int NextRow(IWorksheet worksheet, int row);

        int NextColumn(IWorksheet worksheet, int column);

        int PreviousRow(IWorksheet worksheet, int row);

        int PreviousColumn(IWorksheet worksheet, int column);
    }
}
