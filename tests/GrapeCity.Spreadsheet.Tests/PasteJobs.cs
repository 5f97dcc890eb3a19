using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>What the grid asks of the model around a paste and while drawing free-forms.</summary>
    public class PasteJobs
    {
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void PastedFormulasBringTheSourceSheetsOwnNamesAlong()
        {
            var source = NewSheet();
            var target = source.Workbook.Worksheets.Add("Target");
            source.SetValue(0, 0, 4.0);
            source.Names.Add("Rate", "=$A$1");
            target.SetValue(0, 0, 100.0);
            target.SetFormula(0, 1, "=Rate*2");

            target.Names.CreateCustomNameWhenClipBoardPaste(0, 0, 1, 2, source);

            Assert.NotNull(target.Names.Find("Rate"));
            Assert.Equal(8.0, target.GetValue(0, 1));
        }

        [Fact]
        public void AlternatingColumnStylesLieUnderTheAlternatingRows()
        {
            var sheet = NewSheet();
            IWorksheet ws = sheet;
            ws.Styles.AlternatingColumns.Count = 2;
            ws.Styles.AlternatingColumns[1].Interior.ApplyInterior(new Fill(Color.FromArgb(1, 2, 3)));
            Assert.Equal(Color.FromArgb(1, 2, 3), sheet.GetStyleFormat(0, 3, true).Fill.BackgroundColor);

            ws.Styles.AlternatingRows.Count = 1;
            ws.Styles.AlternatingRows[0].Interior.ApplyInterior(new Fill(Color.FromArgb(9, 9, 9)));
            Assert.Equal(Color.FromArgb(9, 9, 9), sheet.GetStyleFormat(0, 3, true).Fill.BackgroundColor);
        }

        [Fact]
        public void FreeFormNodesHaveNeighboursAroundAClosedPathOnly()
        {
            var builder = new FreeFormBuilder(null);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 0, 0, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 10, 0, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.AddNodes(SegmentType.Line, EditingType.Corner, 5, 5, double.NaN, double.NaN, double.NaN, double.NaN);
            builder.ReplaceLastNode(SegmentType.Line, EditingType.Corner, 10, 10, double.NaN, double.NaN, double.NaN, double.NaN);
            var first = builder.GetNode(0, 0);
            Assert.Equal(new Point(10, 10), builder.GetNode(0, 2).Location);
            Assert.False(builder.IsClosedPath(0));
            Assert.Null(builder.GetNeighborNode(first, true));

            builder.Close();
            Assert.True(builder.IsClosedPath(0));
            Assert.Equal(new Point(10, 10), builder.GetNeighborNode(first, true).Value.Location);
            builder.OpenPath();
            Assert.False(builder.IsClosedPath(0));
        }
    }
}
