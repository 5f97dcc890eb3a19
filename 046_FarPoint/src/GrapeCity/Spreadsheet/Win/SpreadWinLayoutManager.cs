namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The layout of a grid worksheet: the worksheet model's layout (sizes, hidden rows and columns,
    /// merged blocks, panes, outlines) with what the grid asks of it besides.
    /// </summary>
    public class SpreadWinLayoutManager : LayoutManager
    {
        public SpreadWinLayoutManager(Worksheet worksheet)
            : base(worksheet)
        {
        }
    }
}
