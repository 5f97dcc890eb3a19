/*
 * Checks the formula forms the grid hands to the engine and how they evaluate and are written back
 * as text. These include TEXT with date, time, quoted literal and General codes, and ROUND on
 * written halves. They also include union and range operators, sheet-qualified names, references
 * to other books, and three-dimensional sheet ranges. Value writes each formula into J10 of the
 * same sheet, overwriting the one before, and turns error values into their text so they can be
 * compared with strings.
 */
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
            // The month code mmm writes the short month name, and d and yyyy write the day and
            // year.
            Assert.Equal("Jan 15, 2024", Value(sheet, "=TEXT(DATE(2024,1,15),\"mmm d, yyyy\")"));
            Assert.Equal("7:15", Value(sheet, "=TEXT(7.25/24,\"h:mm\")"));
            // 309 seconds is 5 minutes 9 seconds; mm here means minutes because ss follows, and
            // the doubled quotes embed the literal "at".
            Assert.Equal("05:09 at 2024-01-15", Value(sheet, "=TEXT(DATE(2024,1,15)+309/86400,\"mm:ss \"\"at\"\" yyyy-mm-dd\")"));
            Assert.Equal("1234.5", Value(sheet, "=TEXT(1234.5,\"General\")"));
            Assert.Equal("0.3333333333", Value(sheet, "=TEXT(1/3,\"general\")"));
            // 0.285 rounds up to 0.29 as written, and −1250 rounds away from zero to −1300.
            Assert.Equal(0.29, Value(sheet, "=ROUND(0.285,2)"));
            Assert.Equal(-1300.0, Value(sheet, "=ROUND(-1250,-2)"));
        }
    
        [Fact]
        public void UnionsRangeOperatorsSheetNamesAndOtherBooksParse()
        {
            var sheet = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];
            sheet.SetValue(0, 0, new object[,] { { 1.0 }, { 2.0 }, { 4.0 }, { 8.0 } });
            var data = sheet.Workbook.Worksheets.Add("Data");
            data.SetValue(0, 0, 5.0);
            data.Names.Add("Total", "=Data!$A$1");
            // The union (A1,A3) sums 1 + 4 = 5, and A1:INDEX(A1:A4,3) forms A1:A3 = 1 + 2 + 4 = 7.
            Assert.Equal(5.0, Value(sheet, "=SUM((A1,A3))"));
            Assert.Equal(7.0, Value(sheet, "=SUM(A1:INDEX(A1:A4,3))"));
            Assert.Equal(5.0, Value(sheet, "=Data!Total"));
            Assert.Equal("#REF!", Value(sheet, "=[Book1.xlsx]Sheet1!A1"));
            sheet.Workbook.Worksheets.Add("Last").SetValue(0, 0, 100.0);
            // Sheets run Sheet1, Data, Last, so Last:Sheet1 covers all three: 1 + 5 + 100 = 106.
            Assert.Equal(106.0, Value(sheet, "=SUM(Last:Sheet1!A1)"));
            // Data:Last over A1:A2 adds 5 and 100 (both A2 cells are empty), and 105 × 2 = 210; a
            // range naming a sheet that does not exist gives #REF!.
            Assert.Equal(210.0, Value(sheet, "=SUM('Data:Last'!A1:A2)*2"));
            Assert.Equal("#REF!", Value(sheet, "=SUM(Sheet1:Other!A1)"));
            var engine = sheet.Workbook.FormulaEngine;
            // Unparsing quotes external-book and sheet-range prefixes but leaves unions and
            // sheet-qualified names as they were typed.
            foreach (var (formula, written) in new[] { ("SUM((A1,A3))", "SUM((A1,A3))"), ("Data!Total", "Data!Total"),
                ("[Book1.xlsx]Sheet1!A1", "'[Book1.xlsx]Sheet1'!A1"), ("SUM(Sheet1:Data!A1)", "SUM('Sheet1:Data'!A1)") })
                Assert.Equal(written, engine.Unparse(engine.Parse(formula, sheet, 0, 0), sheet, 0, 0));
        }
    }
}
