/*
 * Pins down formula engine rules that the command tests rely on. These cover operator precedence
 * and text coercion, reference shifting when a formula spreads over a range or rows are inserted,
 * and cross-sheet references turning into #REF! when their sheet is removed. They also cover INDEX
 * bounds, circular references, syntax errors, number format text, A1 and R1C1 reference text, and
 * SUBTOTAL and FV results. Each test writes zero-based cells on a fresh invariant-culture sheet
 * from NewSheet and reads the computed value back.
 */
using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Rules the jobs rest on: operator precedence, moving references, error literals, formats.</summary>
    public class EngineRules
    {
        private static Worksheet NewSheet() => new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];

        /// <summary>
        /// Negation binds tighter than power (−2 squared is 4), power chains evaluate left to right
        /// ((2^3)^2 = 64), 50% is 0.5 so 0.5 × 10 = 5, and the text "2" is coerced to a number.
        /// </summary>
        [Theory]
        [InlineData("=-2^2", 4.0)]
        [InlineData("=2+3*4", 14.0)]
        [InlineData("=(2+3)*4", 20.0)]
        [InlineData("=2^3^2", 64.0)]
        [InlineData("=50%*10", 5.0)]
        [InlineData("=1+\"2\"", 3.0)]
        public void OperatorPrecedence(string formula, double expected)
        {
            var sheet = NewSheet();
            sheet.SetFormula(0, 0, formula);
            Assert.Equal(expected, sheet.GetValue(0, 0));
        }

        [Fact]
        public void ComparisonAndConcatenation()
        {
            var sheet = NewSheet();
            // Text comparison ignores case; & turns 1 and TRUE into text; "a" cannot be coerced
            // for +.
            sheet.SetFormula(0, 0, "=\"abc\"=\"ABC\"");
            sheet.SetFormula(0, 1, "=1&\"x\"&TRUE");
            sheet.SetFormula(0, 2, "=\"a\"+1");
            // The comparison yields a boolean, not a number.
            Assert.Equal(true, sheet.GetValue(0, 0));
            Assert.Equal("1xTRUE", sheet.GetValue(0, 1));
            Assert.Equal(CalcError.Value, sheet.GetValue(0, 2));
        }

        [Fact]
        public void FormulaOverARangeMovesRelativeReferencesOnly()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { 1 }, { 2 }, { 3 } });
            sheet.SetValue(0, 3, 100);
            // One formula set on B1:B3 is written relative to B1, so B3 gets A3 while $D$1 stays
            // fixed; 3 × 100 = 300.
            sheet.Range("B1:B3").Formula = "=A1*$D$1";
            Assert.Equal("=A3*$D$1", sheet.GetFormula(2, 1));
            Assert.Equal(300.0, sheet.GetValue(2, 1));
        }

        [Fact]
        public void InsertingRowsMovesReferencesBelow()
        {
            var sheet = NewSheet();
            sheet.SetValue(2, 0, 7);
            sheet.SetFormula(0, 1, "=A3+1");
            // Two rows go in above A3, so the reference moves from A3 to A5 and still reads 7,
            // giving 8.
            sheet.InsertRows(1, 2);
            Assert.Equal("=A5+1", sheet.GetFormula(0, 1));
            Assert.Equal(8.0, sheet.GetValue(0, 1));
        }

        [Fact]
        public void CrossSheetReferenceAndMissingSheet()
        {
            var book = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            var data = book.Worksheets.Add("My Data");
            data.SetValue(1, 1, 9);
            var sheet = book.Worksheets[0];
            // A sheet name containing a space must be quoted, and the formula text keeps the
            // quotes.
            sheet.SetFormula(0, 0, "='My Data'!B2*2");
            Assert.Equal(18.0, sheet.GetValue(0, 0));
            Assert.Equal("='My Data'!B2*2", sheet.GetFormula(0, 0));
            book.Worksheets.Remove(data);
            // Removing the referenced sheet turns the value into #REF!.
            Assert.Equal(CalcError.Reference, sheet.GetValue(0, 0));
        }

        [Fact]
        public void IndexOutsideItsRangeGivesRef()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { 1 }, { 2 } });
            sheet.SetFormula(0, 1, "=INDEX(A1:A2,2)");
            // Row 5 of a two-row range is out of bounds and gives #REF!, while row 2 returns 2.
            sheet.SetFormula(1, 1, "=INDEX(A1:A2,5)");
            Assert.Equal(2.0, sheet.GetValue(0, 1));
            Assert.Equal(CalcError.Reference, sheet.GetValue(1, 1));
        }

        [Fact]
        public void CircularReferenceDoesNotHang()
        {
            var sheet = NewSheet();
            // A1 and B1 depend on each other; the test only requires that evaluation returns some
            // number.
            sheet.SetFormula(0, 0, "=B1+1");
            sheet.SetFormula(0, 1, "=A1+1");
            Assert.IsType<double>(sheet.GetValue(0, 0));
        }

        [Fact]
        public void BadSyntaxIsRejected()
        {
            var sheet = NewSheet();
            // An unclosed parenthesis is rejected with a FormatException instead of being stored.
            Assert.Throws<System.FormatException>(() => sheet.SetFormula(0, 0, "=SUM(A1"));
        }

        /// <summary>
        /// 0.256 rounds to 26%; 45000 is a date serial rendered through the date code; 0.75 of a
        /// day is 18:00; the three-section code shows negatives in parentheses without a sign and
        /// zero as literal text; an empty code falls back to general display.
        /// </summary>
        [Theory]
        [InlineData("0.00", 1234.5, "1234.50")]
        [InlineData("#,##0", 1234567.0, "1,234,567")]
        [InlineData("0%", 0.256, "26%")]
        [InlineData("yyyy-mm-dd", 45000.0, "2023-03-15")]
        [InlineData("h:mm", 0.75, "18:00")]
        [InlineData("0.0;(0.0);\"zero\"", -2.0, "(2.0)")]
        [InlineData("0.0;(0.0);\"zero\"", 0.0, "zero")]
        [InlineData("", 0.5, "0.5")]
        public void NumberFormats(string code, double value, string expected)
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, value);
            sheet.Range("A1").NumberFormat = code;
            Assert.Equal(expected, sheet.Range("A1").Text);
        }

        [Fact]
        public void ReferenceTextRoundTrips()
        {
            var r = default(RangeReference);
            // Absolute markers and the range form survive the round trip from text to
            // RangeReference and back.
            Assert.True(FormulaEngine.TryParseA1Reference("$B$2:C10", 0, 0, ref r));
            Assert.Equal("$B$2:C10", FormulaEngine.UnparseA1Reference(r));
            Assert.True(FormulaEngine.TryParseR1C1Reference("R2C2:R10C3", ref r));
            Assert.Equal("R2C2:R10C3", FormulaEngine.UnparseR1C1Reference(r));
            // A name such as "Rate" is not read as an A1 reference.
            Assert.False(FormulaEngine.TryParseA1Reference("Rate", 0, 0, ref r));
        }
    
        /// <summary>
        /// Over 1, 2, 3, 4: code 9 sums to 10 and code 101 averages to 2.5. Code 3 counts 4 values
        /// in A1:A5 because A5 is empty. Code 7 is the sample standard deviation √(5/3) ≈ 1.290994,
        /// and code 12 is rejected. FV at a zero rate is −(−50 + 12 × −100) = 1250.
        /// </summary>
        [Theory]
        [InlineData("=SUBTOTAL(9,A1:A4)", 10.0)]
        [InlineData("=SUBTOTAL(101,A1:A4)", 2.5)]
        [InlineData("=SUBTOTAL(3,A1:A5)", 4.0)]
        [InlineData("=ROUND(SUBTOTAL(7,A1:A4),6)", 1.290994)]
        [InlineData("=SUBTOTAL(12,A1:A4)", "#VALUE!")]
        [InlineData("=ROUND(FV(0.01,12,-100),2)", 1268.25)]
        [InlineData("=FV(0,12,-100,-50)", 1250.0)]
        public void SubtotalCodesAndFutureValue(string formula, object expected)
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { 1 }, { 2 }, { 3 }, { 4 } });
            sheet.SetFormula(0, 2, formula);
            var value = sheet.GetValue(0, 2);
            // Error results are compared as their text, such as "#VALUE!", so one theory can
            // expect either numbers or errors.
            Assert.Equal(expected, value is CalcError e ? FormulaEngine.UnparseError(e) : value);
        }
    }
}
