/*
 * Plugs a RecordingWorkbook into a workbook set through a SpreadsheetFactoryBridge subclass.
 * Worksheet add, move, copy and remove calls then show up, in call order, through the workbook's
 * protected and internal hooks. The second test is separate: it runs a two-colour scale over three
 * values and reads the result through FormatConditions.Execute.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class WorkbookHooks
    {
        private sealed class Recording : SpreadsheetFactoryBridge
        {
            /// <summary>
            /// The set gets its workbooks from this bridge, so Workbooks.Add returns a
            /// RecordingWorkbook, as the cast in the test relies on.
            /// </summary>
            protected override Workbook GetWorkbook(WorkbookSet workbookSet, bool legacyMode) => new RecordingWorkbook(workbookSet);
        }

        private sealed class RecordingWorkbook : Workbook
        {
            public readonly List<string> Calls = new List<string>();

            public RecordingWorkbook(WorkbookSet set) : base(set, null) { }

            protected override void OnWorksheetCreated(Worksheet worksheet, bool initializeStyles = true, bool createChartData = true) => Calls.Add("created " + worksheet.Name);

            /// <summary>
            /// oldIndex is where the sheet was. The new index is read from the collection inside
            /// the hook, so it shows the position after the move.
            /// </summary>
            protected override void OnWorksheetMoved(Worksheet worksheet, int oldIndex) => Calls.Add("moved " + worksheet.Name + " from " + oldIndex + " to " + worksheet.Workbook.Worksheets.IndexOf(worksheet));

            internal override void OnWorksheetRemoved(Worksheet worksheet) => Calls.Add("removed " + worksheet.Name);

            internal override void OnWorksheetCopied(Worksheet worksheet, int index) => Calls.Add("copied " + worksheet.Name + " to " + index);
        }

        [Fact]
        public void SheetChangesReachTheWorkbookHooks()
        {
            var set = new WorkbookSet(new Recording(), System.Globalization.CultureInfo.InvariantCulture, false);
            var book = (RecordingWorkbook)set.Workbooks.Add();
            // Clearing drops the hook calls made while the workbook's first sheet was set up.
            book.Calls.Clear();
            var second = book.Worksheets.Add("Two");
            book.Worksheets.Move(second, 0);
            book.Worksheets[1].Copy(2);
            book.Worksheets.Remove(second);
            // Sheet1, now at index 1, is copied to index 2. This first raises "created" for the
            // copy, named "Sheet1 (2)", then "copied" with the source sheet and target index.
            Assert.Equal(new[] { "created Two", "moved Two from 1 to 0", "created Sheet1 (2)", "copied Sheet1 to 2", "removed Two" }, book.Calls);
        }

        [Fact]
        public void ColorScaleFillsTheMiddleValueHalfWay()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.SetValue(0, 0, 0.0);
            sheet.SetValue(1, 0, 5.0);
            sheet.SetValue(2, 0, 10.0);
            // A two-stop scale: the lowest value gets black and the highest gets (200, 100, 0).
            var rule = new ColorScaleCfRule(2);
            rule.SetColor(0, Color.FromArgb(0, 0, 0));
            rule.SetColor(1, Color.FromArgb(200, 100, 0));
            rule.Ranges.Add(new Reference(0, 0, 2, 0));
            sheet.FormatConditions.Add(rule);
            var result = new CfExecutedResult();
            // Execute fills result with the computed format and returns true here, since the rule
            // covers cell (1, 0).
            Assert.True(sheet.FormatConditions.Execute(1, 0, ref result));
            var c = result.Format.Fill.BackgroundColor;
            // 5 lies halfway between 0 and 10, so each channel is half of the top colour: 100, 50,
            // 0.
            Assert.Equal(new byte[] { 100, 50, 0 }, new[] { c.R, c.G, c.B });
        }
    }
}
