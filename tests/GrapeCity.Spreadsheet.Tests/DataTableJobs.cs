using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>What-if data tables as the data table dialog fills them.</summary>
    public class DataTableJobs
    {
        [Fact]
        public void DataTableComputesTheFormulaForEachInputValue()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.SetValue(0, 0, 2.0);                 // A1: the input cell
            sheet.SetValue(0, 1, 5.0);                 // B1: the second input
            sheet.SetFormula(0, 4, "=A1*10");          // E1: the formula heading the column
            sheet.SetValue(1, 3, new object[,] { { 1.0 }, { 2.0 }, { 3.0 } }); // D2:D4
            sheet.Cells[0, 3, 3, 4].DataTable(CellReference.Empty, new CellReference(0, 0));
            Assert.Equal(10.0, sheet.GetValue(1, 4));
            Assert.Equal(30.0, sheet.GetValue(3, 4));
            Assert.Equal(2.0, sheet.GetValue(0, 0));   // the input cell keeps its value

            // Two inputs: the formula in the corner, row values along the top, column values down the side.
            sheet.SetFormula(5, 3, "=A1*B1");          // D6
            sheet.SetValue(5, 4, new object[,] { { 1.0, 2.0 } });   // E6:F6 -> A1
            sheet.SetValue(6, 3, new object[,] { { 3.0 }, { 4.0 } }); // D7:D8 -> B1
            sheet.Range(new RangeReference(5, 3, 7, 5)).DataTable("A1", "B1");
            Assert.Equal(3.0, sheet.GetValue(6, 4));
            Assert.Equal(8.0, sheet.GetValue(7, 5));
            Assert.Equal(5.0, sheet.GetValue(0, 1));
        }
    }
}
