/*
 * Asks a workbook about its active chart and its protection. ActiveChart is null while no chart is
 * selected. It is the selected chart object on a worksheet, and the chart sheet itself once that
 * is the active sheet. Protect with a password refuses a second protection under another password
 * until Unprotect with the first password succeeds.
 */
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>What a workbook answers about its state: the active chart and its protection.</summary>
    public class WorkbookStateJobs
    {
        private static Workbook NewBook() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();

        [Fact]
        public void ActiveChartIsTheChartSheetElseTheSelectedChart()
        {
            var book = NewBook();
            var sheet = book.Worksheets[0];
            var chart = new ChartObject(null);
            var frame = sheet.Drawing.Add(new GraphicFrame(sheet.Drawing, chart) { StartAnchorPoint = new AnchorPoint(1, 0, 1, 0), EndAnchorPoint = new AnchorPoint(8, 0, 5, 0) });
            // Adding the frame does not make its chart active; selecting it through Drawing.Select
            // does.
            Assert.Null(book.ActiveChart);
            sheet.Drawing.Select(frame, true, true);
            Assert.Same(chart, book.ActiveChart);

            var chartSheet = book.Worksheets.Insert(1, "Chart1", WorksheetType.ChartSheet, true, false);
            book.ActiveSheet = chartSheet;
            // Once the chart sheet is the active sheet, ActiveChart is that sheet rather than the
            // selected chart.
            Assert.Same(chartSheet, book.ActiveChart);
        }

        [Fact]
        public void ProtectionUnderAPasswordIsNotReplacedByAnother()
        {
            var book = NewBook();
            Assert.True(book.Protect(WorkbookLocks.LockStructure, "a"));
            Assert.False(book.Protect(WorkbookLocks.LockWindows, "b"));
            // The refused call leaves Locks as it was.
            Assert.Equal(WorkbookLocks.LockStructure, book.Locks);
            Assert.True(book.Unprotect("a"));
            // After unprotecting with "a", a new password is accepted.
            Assert.True(book.Protect(WorkbookLocks.LockWindows, "b"));
        }
    }
}
