/*
 * Checks grouping of a numeric row field into fixed ranges and of selected items into a named
 * group, each done and reversed through command objects. The pivot sits at E1, so items start in
 * E2.
 */
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Pivot items grouped by ranges and by choice, as the group dialog and the context menu do.</summary>
    public class PivotGroupingJobs
    {
        [Fact]
        public void NumbersGroupIntoRangesAndSelectedItemsIntoAGroup()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            var sheet = (Worksheet)workbook.ActiveSheet;
            sheet.SetValue(0, 0, new object[,] { { "Size", "Qty" }, { 3.0, 1.0 }, { 7.0, 2.0 }, { 12.0, 4.0 }, { 25.0, 8.0 } });
            var pivot = workbook.PivotCaches.Create(sheet.Tables.Add(0, 0, 5, 2)).CreatePivotTable(sheet.Cells["E1"]);
            pivot.AddDataField(pivot.PivotFields["Qty"], "Sum", ConsolidationFunction.Sum);
            pivot.PivotFields["Size"].Orientation = PivotFieldOrientation.Row;
            Assert.Equal(3.0, sheet.Cells["E2"].Value);

            // Grouping from 1 to 30 in steps of 10 gives 1-10, 11-20 and 21-30. Sizes 3 and 7 fall
            // in 1-10 (1 + 2 = 3), 12 in 11-20, and 25 in 21-30.
            var group = PivotTableCommand.Group(sheet.Cells["E2"], 1, 30, 10, null);
            Assert.True(group.Execute().Success);
            Assert.Equal("1-10", sheet.Cells["E2"].Value);
            Assert.Equal(3.0, sheet.Cells["F2"].Value);
            Assert.Equal("11-20", sheet.Cells["E3"].Value);
            Assert.Equal("21-30", sheet.Cells["E4"].Value);
            Assert.Equal("Grand Total", sheet.Cells["E5"].Value);
            // Undo brings back the ungrouped item 3 in E2.
            group.Undo();
            Assert.Equal(3.0, sheet.Cells["E2"].Value);

            // The first two items chosen become one group; ungrouping gives them back.
            var chosen = PivotTableCommand.Group(sheet.Cells["E2:E3"], null, null, null, null);
            Assert.True(chosen.Execute().Success);
            // Items 3 and 7 join Group1 with sum 1 + 2 = 3, and 12 moves up to E3.
            Assert.Equal("Group1", sheet.Cells["E2"].Value);
            Assert.Equal(3.0, sheet.Cells["F2"].Value);
            Assert.Equal(12.0, sheet.Cells["E3"].Value);
            Assert.True(PivotTableCommand.Ungroup(sheet.Cells["E2"]).Execute().Success);
            // Ungrouping restores 7 as the second item.
            Assert.Equal(7.0, sheet.Cells["E3"].Value);
        }
    }
}
