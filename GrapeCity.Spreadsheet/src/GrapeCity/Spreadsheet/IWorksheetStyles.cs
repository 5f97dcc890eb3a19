namespace GrapeCity.Spreadsheet
{
    /// <summary>The styles a worksheet keeps for itself (not the workbook's named styles): its alternating row and column styles.</summary>
    public interface IWorksheetStyles
    {
        IAlternatingRows AlternatingRows { get; }

        IAlternatingColumns AlternatingColumns { get; }
    }

    /// <summary>
    /// Styles that repeat down the rows: row r takes style r mod Count, under the styles the cell, its row and its
    /// column have of their own. Count 0 turns them off.
    /// </summary>
    public interface IAlternatingRows
    {
        int Count { get; set; }

        IStyle this[int index] { get; }
    }
}
