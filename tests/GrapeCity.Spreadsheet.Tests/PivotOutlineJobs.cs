/*
 * Drives a pivot table built from a five-row list through collapse, undo, collapsing the whole
 * field and drilling back down. After each step the test checks which worksheet cells the row area
 * fills. Each step is a command from PivotTableCommand: Execute rewrites the layout on the sheet,
 * and Undo puts the earlier layout back. The assertions therefore read cell values, not pivot
 * objects.
 */
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Collapsing and expanding the items of a pivot table's row fields, as the pivot context menu does.</summary>
    public class PivotOutlineJobs
    {
        [Fact]
        public void CollapsedItemShowsOneLineUntilExpandedAgain()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            IWorksheet worksheet = workbook.ActiveSheet;
            worksheet.SetValue(0, 0, new object[,]
            {
                { "Region", "Category", "Quantity" },
                { "East", "Breads", 10 },
                { "East", "Beverages", 4 },
                { "West", "Breads", 7 },
                { "East", "Breads", 1 },
            });
            var pivot = workbook.PivotCaches.Create(worksheet.Tables.Add(0, 0, 5, 3)).CreatePivotTable(worksheet.Cells["E1"]);
            pivot.AddDataField(pivot.PivotFields["Quantity"], "Sum", ConsolidationFunction.Sum);
            pivot.PivotFields["Region"].Orientation = PivotFieldOrientation.Row;
            pivot.PivotFields["Category"].Orientation = PivotFieldOrientation.Row;
            var region = pivot.PivotFields["Region"];
            // With Region and then Category as row fields, the first region and its first category
            // start on row 3 before anything is collapsed.
            Assert.Equal("East", worksheet.Cells["E3"].Value);
            Assert.Equal("Breads", worksheet.Cells["F3"].Value);

            // This call gets the item East and both flags false, and it collapses only East; the
            // other region keeps its category lines.
            var collapse = PivotTableCommand.ExpandCollapsePivotField(pivot, region, region.PivotItems["East"], false, false);
            Assert.True(collapse.Execute().Success);
            // East is one line with its total; West keeps its categories; the grand total moves up.
            Assert.Equal("East", worksheet.Cells["E2"].Value);
            Assert.Null(worksheet.Cells["F2"].Value);
            // East's three source rows add up to 10 + 4 + 1 = 15, shown as a double on the
            // collapsed line.
            Assert.Equal(15.0, worksheet.Cells["G2"].Value);
            Assert.Equal("West", worksheet.Cells["E3"].Value);
            Assert.Equal("Breads", worksheet.Cells["F3"].Value);
            Assert.Equal("Grand Total", worksheet.Cells["E4"].Value);
            // The grand total is East 15 plus West 7, which is 22.
            Assert.Equal(22.0, worksheet.Cells["G4"].Value);

            collapse.Undo();
            Assert.Equal("East", worksheet.Cells["E3"].Value);
            // After Undo, East is expanded again and G3 holds its Breads line: the two East/Breads
            // rows merge into 10 + 1 = 11.
            Assert.Equal(11.0, worksheet.Cells["G3"].Value);

            // Collapsing the whole field, then expanding down to Category, gives the full layout back.
            PivotTableCommand.ExpandCollapsePivotField(pivot, region, null, false, true).Execute();
            // With no item and the last flag true, the whole Region field collapses, so each
            // region takes one line and Grand Total sits on row 4.
            Assert.Equal("Grand Total", worksheet.Cells["E4"].Value);
            PivotTableCommand.DrillToPivotField(pivot, region, null, "Category").Execute();
            // Drilling Region down to Category brings the category lines back, which pushes Grand
            // Total from E4 to E5.
            Assert.Equal("Grand Total", worksheet.Cells["E5"].Value);
        }
    }
}
