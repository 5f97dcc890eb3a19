using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Formulas of the forms the grid hands the engine, and TEXT and ROUND as the grid's other engine gives them.</summary>
    public class FormulaFormJobs
    {
        private static object Value(Worksheet sheet, string formula)
        {
            sheet.SetFormula(9, 9, formula);
            var v = sheet.GetValue(9, 9);
            return v is CalcError e ? FormulaEngine.UnparseError(e) : v;
        }

        [Fact]
        public void TextWritesExcelDateCodesAndRoundTakesWrittenHalves()
        {
            var sheet = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];
            Assert.Equal("Jan 15, 2024", Value(sheet, "=TEXT(DATE(2024,1,15),\"mmm d, yyyy\")"));
            Assert.Equal("7:15", Value(sheet, "=TEXT(7.25/24,\"h:mm\")"));
            Assert.Equal("05:09 at 2024-01-15", Value(sheet, "=TEXT(DATE(2024,1,15)+309/86400,\"mm:ss \"\"at\"\" yyyy-mm-dd\")"));
            Assert.Equal(0.29, Value(sheet, "=ROUND(0.285,2)"));
            Assert.Equal(-1300.0, Value(sheet, "=ROUND(-1250,-2)"));
        }
    }
}
