/*
 * Tests Table.Resize and the header and total row toggles on a fresh sheet. It reads both the
 * table's Location and the cells written to the sheet. Each operation returns a result whose
 * Success is asserted, and the failing toggle leaves the table's flag unchanged.
 */
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Tables given other bounds by the grid's table view: resized, headers and totals toggled with the failure given back.</summary>
    public class TableBoundsJobs
    {
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        [Fact]
        public void ResizedTableNamesItsNewColumnsAndMovesItsTotals()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, "A");
            sheet.SetValue(1, 0, 1.0);
            sheet.SetValue(2, 0, 2.0);
            sheet.SetValue(0, 2, "Price");
            var table = sheet.Tables.Add(0, 0, 3, 1, true);

            // After the resize, the new middle column has no header text and is named Column2 from
            // its position. Column C keeps its existing header "Price" as its name.
            var result = table.Resize(0, 2, 3, true);

            Assert.True(result.Success);
            Assert.Equal(new Reference(0, 0, 3, 2), table.Location);
            Assert.Equal(new[] { "A", "Column2", "Price" }, table.ColumnNames);
            Assert.Equal("Column2", sheet.GetValue(0, 1));

            Assert.True(table.ToggleTotals().Success);
            // Turning totals on adds a row below the data, so the last row grows from 3 to 4.
            Assert.Equal(new Reference(0, 0, 4, 2), table.Location);
            Assert.True(table.Resize(0, 2, 2, true).Success);
            Assert.Equal("Total", sheet.GetValue(3, 0));
            // The resize keeps the totals row as the table's last row: "Total" moves up to row 3
            // and row 4 is cleared.
            Assert.Null(sheet.GetValue(4, 0));
        }

        [Fact]
        public void HeadersWithNoRoomBelowToMoveTheDataCannotComeBackAndSaySo()
        {
            var sheet = NewSheet();
            var table = sheet.Tables.Add(0, 0, 3, 2, true);
            // Headers are switched off first, so the second toggle tries to bring them back.
            Assert.True(table.ToggleHeaders().Success);
            sheet.SetValue(sheet.RowCount - 1, 0, "last");

            var result = table.ToggleHeaders();

            Assert.False(result.Success);
            // A value in the sheet's last row leaves no room to shift the data down for a header
            // row. The toggle reports the failure, and ShowHeaders stays false.
            Assert.False(table.ShowHeaders);
        }
    }
}
