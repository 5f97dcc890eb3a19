/*
 * Checks that a pivot cache built from an address given as text ("Sheet1!A1:B3") takes in that
 * block, and that a table made from it lands on the named sheet.
 */
using GrapeCity.Spreadsheet.PivotTables;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>A pivot cache made from a source given as text, as the pivot style editor's preview makes it.</summary>
    public class PivotCacheSourceJobs
    {
        [Fact]
        public void CacheTakesABlockNamedByItsAddress()
        {
            IWorkbook workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            var sheet = workbook.ActiveSheet;
            sheet.SetValue(0, 0, new object[,] { { "City", "Qty" }, { "A", 1.0 }, { "B", 2.0 } });
            // The address text carries the sheet name. The second argument to CreatePivotTable is
            // null here.
            var pivot = workbook.PivotCaches.Create("Sheet1!A1:B3").CreatePivotTable(sheet.Cells["E1"], null);
            pivot.AddDataField(pivot.PivotFields["Qty"], "Sum", ConsolidationFunction.Sum);
            pivot.PivotFields["City"].Orientation = PivotFieldOrientation.Row;
            // The header row sits in row 1, A in E2 and B in E3, and F4 holds the grand total 1 +
            // 2 = 3.
            Assert.Equal("B", sheet.Cells["E3"].Value);
            Assert.Equal(3.0, sheet.Cells["F4"].Value);
            Assert.Equal("Sheet1", pivot.Location.Worksheet.Name);
        }
    }
}
