/*
 * Tests the calculation engine through a worksheet. Values go in with SetValue, where a 2D array
 * fills a block from the given corner, and formulas go in with SetFormula. Results come back
 * through GetValue, GetText or GetFormula. Numbers come back as double even when they were written
 * as int. Errors come back as CalcError values, and these pass on to every formula that depends on
 * them. Edits and row deletions recalculate or rewrite dependent formulas without any explicit
 * recalculation call.
 */
using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>A sheet holding values and formulas, read back as the grid reads it (GetValue/GetText).</summary>
    public class SheetJobs
    {
        /// <summary>
        /// Each test gets a fresh workbook set so that tests share no state, and the invariant
        /// culture fixes the culture used for formulas and numbers.
        /// </summary>
        private static Worksheet NewSheet()
        {
            var set = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture);
            return set.Workbooks.Add().Worksheets[0];
        }

        [Fact]
        public void ArithmeticOverCellReferences()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 4);
            sheet.SetValue(0, 1, 2.5);
            sheet.SetFormula(0, 2, "=A1+B1*2-(A1-1)^2");
            // 4 + 2.5 * 2 - (4 - 1)^2 = 4 + 5 - 9 = 0.
            Assert.Equal(4 + 5.0 - 9, sheet.GetValue(0, 2));
        }

        [Fact]
        public void RangeFunctions()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { 1 }, { 2 }, { "x" }, { 6 } });
            sheet.SetFormula(0, 1, "=SUM(A1:A4)");
            sheet.SetFormula(1, 1, "=AVERAGE(A1:A4)");
            sheet.SetFormula(2, 1, "=IF(B1>5,\"big\",\"small\")");
            // SUM skips the text "x", giving 1 + 2 + 6 = 9. AVERAGE divides by the three numbers,
            // not the four cells: 9 / 3 = 3.
            Assert.Equal(9.0, sheet.GetValue(0, 1));
            Assert.Equal(3.0, sheet.GetValue(1, 1));
            // B1 is 9, which is greater than 5, so the IF gives "big".
            Assert.Equal("big", sheet.GetValue(2, 1));
        }

        [Fact]
        public void VlookupFindsTheRowOfAKey()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { "apple", 3 }, { "pear", 5 }, { "plum", 7 } });
            sheet.SetFormula(0, 3, "=VLOOKUP(\"Pear\",A1:B3,2,FALSE)");
            sheet.SetFormula(1, 3, "=VLOOKUP(\"kiwi\",A1:B3,2,FALSE)");
            // The key "Pear" finds "pear", so the exact match ignores case. A missing key under
            // FALSE gives CalcError.NotAvailable.
            Assert.Equal(5.0, sheet.GetValue(0, 3));
            Assert.Equal(CalcError.NotAvailable, sheet.GetValue(1, 3));
        }

        [Fact]
        public void TextFunctions()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, "  Hello   World ");
            sheet.SetFormula(0, 1, "=UPPER(LEFT(TRIM(A1),5))&\"-\"&LEN(TRIM(A1))&MID(\"abc\",2,1)");
            // TRIM turns "  Hello   World " into "Hello World", collapsing the inner spaces to one
            // and giving 11 characters. LEFT 5 gives "Hello" and UPPER gives "HELLO". The rest
            // appends "-", 11 and MID("abc",2,1) = "b".
            Assert.Equal("HELLO-11b", sheet.GetValue(0, 1));
        }

        [Fact]
        public void EditRecalculatesDependentFormulas()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 10);
            sheet.SetFormula(1, 0, "=A1*2");
            sheet.SetFormula(2, 0, "=A2+1");
            // A3 = A1 * 2 + 1 = 21. After A1 becomes 1, the chain recalculates to 1 * 2 + 1 = 3.
            Assert.Equal(21.0, sheet.GetValue(2, 0));
            sheet.SetValue(0, 0, 1);
            Assert.Equal(3.0, sheet.GetValue(2, 0));
        }

        [Fact]
        public void DivisionByZeroGivesTheErrorValue()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, 1);
            sheet.SetFormula(0, 1, "=A1/A2");
            sheet.SetFormula(0, 2, "=B1+1");
            Assert.Equal(CalcError.DivideByZero, sheet.GetValue(0, 1));
            // The empty A2 counts as zero, so B1 is a division error. B1 + 1 carries the same
            // error, and GetText shows it as "#DIV/0!".
            Assert.Equal(CalcError.DivideByZero, sheet.GetValue(0, 2));
            Assert.Equal("#DIV/0!", sheet.GetText(0, 2));
        }

        [Fact]
        public void DeletingAReferencedRowGivesRef()
        {
            var sheet = NewSheet();
            sheet.SetValue(0, 0, new object[,] { { 1 }, { 2 }, { 3 } });
            sheet.SetFormula(0, 1, "=A2*10");
            sheet.SetFormula(0, 2, "=SUM(A1:A3)");
            sheet.DeleteRows(1, 1);
            // Deleting row index 1 removes A2, so that reference turns into #REF! in the formula
            // text. The range A1:A3 shrinks to A1:A2 and sums the remaining 1 + 3 = 4.
            Assert.Equal(CalcError.Reference, sheet.GetValue(0, 1));
            Assert.Equal("=#REF!*10", sheet.GetFormula(0, 1));
            Assert.Equal("=SUM(A1:A2)", sheet.GetFormula(0, 2));
            Assert.Equal(4.0, sheet.GetValue(0, 2));
        }

        [Fact]
        public void NamedRangeInAFormula()
        {
            var sheet = NewSheet();
            var book = sheet.Workbook;
            sheet.SetValue(0, 0, new object[,] { { 2 }, { 3 }, { 5 } });
            sheet.SetValue(0, 1, 0.5);
            book.Names.Add("Amounts", "=Sheet1!$A$1:$A$3");
            book.Names.Add("Rate", "=Sheet1!$B$1");
            sheet.SetFormula(4, 0, "=SUM(Amounts)*Rate");
            sheet.SetFormula(5, 0, "=Missing+1");
            // (2 + 3 + 5) * 0.5 = 5. A name that was never added gives CalcError.Name.
            Assert.Equal(5.0, sheet.GetValue(4, 0));
            Assert.Equal(CalcError.Name, sheet.GetValue(5, 0));
        }
    }
}
