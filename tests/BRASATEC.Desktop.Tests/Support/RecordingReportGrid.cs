/*
 * Collects everything written to a report as rows of cell objects, so tests can read simulation
 * results by row label.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BRASATEC.Shared.ReportGrid.Abstractions;

namespace BRASATEC.Desktop.Tests.Support
{
    /// <summary>
    /// A report grid that keeps the written cells, row by row.
    /// </summary>
    internal class RecordingReportGrid : IReportGrid
    {
        /// <summary>
        /// Starts with one empty row, so a Write that comes before any LineFeed still has a row to
        /// add to.
        /// </summary>
        public List<List<object>> Rows { get; } = new List<List<object>> { new List<object>() };

        public void BeginWriting(bool addTab, string title = "") { }
        public void AddTab(string title = "") => LineFeed();
        public void Write(object data, ReportGridContentType contentType = ReportGridContentType.Text, int? numericPrecision = null, ReportGridAlignment alignment = ReportGridAlignment.Left, ReportGridCellStyles cellStyle = ReportGridCellStyles.Normal, int? fontSize = null, ReportGridFontStyles fontStyle = ReportGridFontStyles.Regular, Color? fontColor = null, Color? cellColor = null) => Rows[Rows.Count - 1].Add(data);
        /// <summary>
        /// Adds a null cell for each skipped column, which keeps later cells at their column
        /// positions.
        /// </summary>
        public void NextColumn(int columnCount = 1) { for (int i = 0; i < columnCount; i++) Rows[Rows.Count - 1].Add(null); }
        public void LineFeed(int rowCount = 1) { for (int i = 0; i < rowCount; i++) Rows.Add(new List<object>()); }
        public void FinishedWriting() { }

        /// <summary>
        /// Matches a row on its first non-null cell; leading skipped columns are ignored, and a
        /// first cell that is not a string never matches.
        /// </summary>
        public IEnumerable<List<object>> RowsStartingWith(string label) => Rows.Where(r => r.FirstOrDefault(c => c != null) as string == label);
    }
}
