/*
 * Records everything a report writes instead of drawing it. Write appends the cell to the last
 * row, NextColumn appends null cells so later cells keep their column positions, and LineFeed and
 * AddTab start new rows. Tab titles go to a separate list. Tests then pick rows by the first
 * non-null cell.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BRASATEC.Shared.ReportGrid.Abstractions;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// A report grid that keeps the written cells, row by row, on each tab.
    /// </summary>
    internal class RecordingReportGrid : IReportGrid
    {
        public List<string> Tabs { get; } = new List<string>();
        /// <summary>
        /// Starts with one empty row so cells written before any line feed have somewhere to land.
        /// </summary>
        public List<List<object>> Rows { get; } = new List<List<object>> { new List<object>() };
        public bool Finished { get; private set; }

        /// <summary>
        /// With addTab false, writing continues on the current row without any tab.
        /// </summary>
        public void BeginWriting(bool addTab, string title = "")
        {
            if (addTab) AddTab(title);
        }

        public void AddTab(string title = "")
        {
            Tabs.Add(title);
            LineFeed();
        }

        public void Write(object data, ReportGridContentType contentType = ReportGridContentType.Text, int? numericPrecision = null, ReportGridAlignment horizontalAlignment = ReportGridAlignment.Left, ReportGridCellStyles cellStyle = ReportGridCellStyles.Normal, int? fontSize = null, ReportGridFontStyles fontStyle = ReportGridFontStyles.Regular, Color? fontColor = null, Color? cellColor = null)
        {
            // Formatting arguments are ignored; only the value is kept, boxed as written.
            Rows[Rows.Count - 1].Add(data);
        }

        public void NextColumn(int columnCount = 1)
        {
            // Skipped columns become nulls, which is how an empty column shows up as row[1] ==
            // null.
            for (int i = 0; i < columnCount; i++) Rows[Rows.Count - 1].Add(null);
        }

        public void LineFeed(int rowCount = 1)
        {
            for (int i = 0; i < rowCount; i++) Rows.Add(new List<object>());
        }

        /// <summary>
        /// Only flags the end; later writes are still recorded.
        /// </summary>
        public void FinishedWriting() => Finished = true;

        /// <summary>
        /// The rows whose first written cell is the label, in order.
        /// </summary>
        public IEnumerable<List<object>> RowsStartingWith(string label) =>
            Rows.Where(r => r.FirstOrDefault(c => c != null) as string == label);
    }
}
