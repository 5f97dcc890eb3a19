namespace GrapeCity.Spreadsheet
{
    /// <summary>How a sheet shows: its selection, gridlines, formulas and zoom.</summary>
    public interface IWorksheetView
    {
        int SelectionCount { get; }

        Reference GetSelection(int index);

        bool DisplayFormulas { get; set; }

        bool DisplayGridlines { get; set; }

        bool TabSelected { get; set; }

        double Zoom { get; set; }
    }
}
