namespace BRASATEC.Shared.ReportGrid.Abstractions
{
    using System.Drawing;

    /// <summary>
    /// A report laid out as a grid of cells on one or more tabs, written left to right and top to
    /// bottom from a current position.
    /// </summary>
    public interface IReportGrid
    {
        /// <summary>
        /// Starts a report; with addTab the report begins on a new tab of that title.
        /// </summary>
        void BeginWriting(bool addTab, string title = "");

        /// <summary>
        /// Adds a tab and moves to its first cell.
        /// </summary>
        void AddTab(string title = "");

        /// <summary>
        /// Writes the value into the current cell and moves one column right. numericPrecision is
        /// the number of decimals a number is shown with.
        /// </summary>
        void Write(object data, ReportGridContentType contentType = ReportGridContentType.Text, int? numericPrecision = null, ReportGridAlignment alignment = ReportGridAlignment.Left, ReportGridCellStyles cellStyle = ReportGridCellStyles.Normal, int? fontSize = null, ReportGridFontStyles fontStyle = ReportGridFontStyles.Regular, Color? fontColor = null, Color? cellColor = null);

        /// <summary>
        /// Skips columns to the right.
        /// </summary>
        void NextColumn(int columnCount = 1);

        /// <summary>
        /// Moves down rowCount rows, to the first column.
        /// </summary>
        void LineFeed(int rowCount = 1);

        /// <summary>
        /// Ends the report begun by BeginWriting.
        /// </summary>
        void FinishedWriting();
    }
}
