/*
 * Filters A1:A4, a header and three regions, by the value East through FilterCommand.FilterBy,
 * checking row visibility after each step. A second command then clears the filter. The undos run
 * in reverse order: the clear is undone first, which hides the West row again, and then the filter
 * command, which removes the AutoFilter altogether.
 */
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Filtering by the active cell's value from the context menu, and clearing the filter.</summary>
    public class FilterCommandJobs
    {
        [Fact]
        public void FilterByValueHidesOtherRowsAndUndoTakesTheFilterAway()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.SetValue(0, 0, new object[,] { { "Region" }, { "East" }, { "West" }, { "East" } });
            sheet.View.SetActiveCell(1, 0);
            var block = new Reference(0, 0, 3, 0);
            var command = FilterCommand.FilterBy(null, sheet, block, "East");
            Assert.True(command.Execute().Success);
            Assert.NotNull(sheet.AutoFilter);
            // Rows 1 and 3 hold East and stay visible; row 2 holds West and is hidden.
            Assert.True(sheet.LayoutManager.IsRowVisible(1));
            Assert.False(sheet.LayoutManager.IsRowVisible(2));

            // Clearing works on the AutoFilter that the first command created, so it must run
            // after that command.
            var clear = new FilterCommand(sheet.AutoFilter, -1, AutoFilterActions.Clear, null, AutoFilterOperator.And, null, sheet, block);
            Assert.True(clear.Execute().Success);
            Assert.True(sheet.LayoutManager.IsRowVisible(2));
            // Undoing the clear reapplies the East criterion.
            clear.Undo();
            Assert.False(sheet.LayoutManager.IsRowVisible(2));

            command.Undo();
            Assert.Null(sheet.AutoFilter);
            Assert.True(sheet.LayoutManager.IsRowVisible(2));
        }
    }
}
