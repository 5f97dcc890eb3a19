using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class CommandJobs
    {
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void GroupingCollapsingAndUndo()
        {
            var sheet = NewSheet();
            var group = new RowColumnActionsCommand(false, sheet, 2, 4, true);
            Assert.True(group.Execute().Success);
            Assert.Equal(1, sheet.LayoutManager.RowOutline.GetLevel(3));
            var hide = new RowColumnActionsCommand(sheet, 3, -1, 3, -1, true);
            Assert.True(hide.Execute().Success);
            Assert.False(sheet.LayoutManager.IsRowVisible(2));
            Assert.False(sheet.LayoutManager.IsRowVisible(4));
            Assert.True(sheet.LayoutManager.IsRowVisible(5));
            hide.Undo();
            Assert.True(sheet.LayoutManager.IsRowVisible(2));
            group.Undo();
            Assert.Equal(0, sheet.LayoutManager.RowOutline.GetLevel(3));
        }

        [Fact]
        public void HidingTheSelectedColumns()
        {
            var sheet = NewSheet();
            sheet.View.AddSelection(0, 1, 0, 2, true, true);
            var hide = RowColumnActionsCommand.HideColumns(sheet);
            hide.Execute();
            Assert.False(sheet.LayoutManager.IsColumnVisible(2));
            hide.Undo();
            Assert.True(sheet.LayoutManager.IsColumnVisible(2));
        }
    }
}
