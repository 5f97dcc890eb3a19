using System;
using FarPoint.CalcEngine;
using Xunit;

namespace FarPoint.CalcEngine.Tests
{
    /// <summary>
    /// The rules the jobs rest on: precedence, conversion of values, error propagation, criteria,
    /// lookups, rounding and dates.
    /// </summary>
    public class FormulaRuleTests
    {
        private static object Eval(string formula) => new TestSheet().Eval(formula);

        /// <summary>
        /// Negation binds tighter than ^, so -2^2 is 4. ^ groups left, so 2^3^2 is (2^3)^2 = 64. %
        /// divides by 100 before the multiply.
        /// </summary>
        [Theory]
        [InlineData("=-2^2", 4.0)]
        [InlineData("=2+3*4^2", 50.0)]
        [InlineData("=(2+3)*4", 20.0)]
        [InlineData("=10-4-3", 3.0)]
        [InlineData("=2^3^2", 64.0)]
        [InlineData("=50%*4", 2.0)]
        public void OperatorsBindByPrecedence(string formula, double expected)
        {
            Assert.Equal(expected, (double)Eval(formula), 10);
        }

        [Fact]
        public void ConcatenationAndComparisonBindLooserThanArithmetic()
        {
            // 2+3 gives 5 first, which is then joined to "1" as text: "15".
            Assert.Equal("15", Eval("=1&2+3"));
            Assert.Equal(true, Eval("=1+1=2"));
        }

        [Theory]
        [InlineData("=\"3\"+4", 7.0)]
        [InlineData("=TRUE+1", 2.0)]
        [InlineData("=\"50%\"*2", 1.0)]
        public void TypedValuesConvertToNumbers(string formula, double expected)
        {
            // "50%" converts to 0.5, and 0.5 × 2 = 1.
            Assert.Equal(expected, Eval(formula));
        }

        [Fact]
        public void TextThatIsNoNumberGivesValueError()
        {
            Assert.Same(CalcError.Value, Eval("=\"abc\"+1"));
            Assert.Same(CalcError.Value, Eval("=SUM(\"abc\",1)"));
        }

        [Fact]
        public void RangesCountOnlyTheirNumbers()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 2.0);
            sheet.Set("A2", "text");
            sheet.Set("A3", true);
            // Inside ranges, SUM and COUNT skip text and logicals, and COUNTA skips only the empty
            // A4. AVERAGEA counts text as 0 and TRUE as 1: (2 + 0 + 1) / 3 = 1.
            Assert.Equal(2.0, sheet.Eval("=SUM(A1:A3)", "C1"));
            Assert.Equal(1.0, sheet.Eval("=COUNT(A1:A4)", "C1"));
            Assert.Equal(3.0, sheet.Eval("=COUNTA(A1:A4)", "C1"));
            Assert.Equal(1.0, sheet.Eval("=AVERAGEA(A1:A3)", "C1"));
        }

        [Fact]
        public void ComparisonOrdersNumbersTextAndLogicals()
        {
            Assert.Equal(true, Eval("=\"abc\"=\"ABC\""));
            // Text compares without case. Any text sorts above any number, and any logical above
            // any text.
            Assert.Equal(true, Eval("=9<\"1\""));
            Assert.Equal(true, Eval("=\"z\"<FALSE"));
            Assert.Equal(true, Eval("=FALSE<TRUE"));
        }

        [Fact]
        public void TheFirstErrorWins()
        {
            // Both operands are evaluated, and the left one's error is returned.
            Assert.Same(CalcError.DivideByZero, Eval("=1/0+#N/A"));
            Assert.Same(CalcError.NotAvailable, Eval("=#N/A+1/0"));
            Assert.Same(CalcError.DivideByZero, Eval("=UPPER(1/0)"));
        }

        [Fact]
        public void AnErrorInsideARangeIsTheSum()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 1.0);
            sheet.Set("A2", "=SQRT(-1)");
            // SQRT(-1) is #NUM!, and an error in a range makes the SUM that error. IFERROR and
            // ISERROR take the error as an argument.
            Assert.Same(CalcError.Number, sheet.Eval("=SUM(A1:A2)", "B1"));
            Assert.Equal(1.0, sheet.Eval("=IFERROR(A2,1)", "B1"));
            Assert.Equal(true, sheet.Eval("=ISERROR(A2)", "B1"));
        }

        [Fact]
        public void ErrorTextParsesBackToTheSameError()
        {
            // Error text is parsed without regard to case.
            Assert.True(CalcError.TryParse("#n/a", out CalcError error));
            Assert.Same(CalcError.NotAvailable, error);
            Assert.False(CalcError.TryParse("#OOPS", out error));
        }

        [Fact]
        public void CriteriaCompareAndMatchWildcards()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 1.0);
            sheet.Set("A2", 2.0);
            sheet.Set("A3", 3.0);
            sheet.Set("B1", "apple");
            sheet.Set("B2", "avocado");
            sheet.Set("B3", "banana");
            Assert.Equal(2.0, sheet.Eval("=COUNTIF(A1:A3,\">=2\")", "D1"));
            // "a*" matches apple and avocado: 1 + 2 = 3.
            Assert.Equal(3.0, sheet.Eval("=SUMIF(B1:B3,\"a*\",A1:A3)", "D1"));
            // Rows 2 and 3 pass "<>1", and "?????*" needs at least five characters, which avocado
            // and banana have.
            Assert.Equal(2.0, sheet.Eval("=COUNTIFS(A1:A3,\"<>1\",B1:B3,\"?????*\")", "D1"));
        }

        [Fact]
        public void ApproximateLookupTakesTheLastValueNotAbove()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 0.0);
            sheet.Set("A2", 50.0);
            sheet.Set("A3", 80.0);
            sheet.Set("B1", "C");
            sheet.Set("B2", "B");
            sheet.Set("B3", "A");
            // Approximate lookup takes the last key not above 79, which is 50, giving "B". Exact
            // match finds none. MATCH of 99 lands on the last row.
            Assert.Equal("B", sheet.Eval("=VLOOKUP(79,A1:B3,2)", "D1"));
            Assert.Same(CalcError.NotAvailable, sheet.Eval("=VLOOKUP(79,A1:B3,2,FALSE)", "D1"));
            Assert.Equal(3.0, sheet.Eval("=MATCH(99,A1:A3)", "D1"));
        }

        [Theory]
        [InlineData("=ROUND(2.5,0)", 3.0)]
        [InlineData("=ROUND(-2.5,0)", -3.0)]
        [InlineData("=ROUND(2.675,2)", 2.68)]
        [InlineData("=ROUND(1234,-2)", 1200.0)]
        [InlineData("=ROUNDDOWN(-3.29,1)", -3.2)]
        [InlineData("=INT(-2.5)", -3.0)]
        [InlineData("=MOD(-3,2)", 1.0)]
        public void RoundingFollowsWorksheetRules(string formula, double expected)
        {
            // Halves round away from zero, and 2.675 still gives 2.68 though the double lies just
            // below it. Negative digits round left of the point. INT floors, and MOD takes the
            // divisor's sign.
            Assert.Equal(expected, (double)Eval(formula), 10);
        }

        [Fact]
        public void DatesCarryOverAndFormat()
        {
            // Month 14 of 2024 rolls over into February 2025. Dates are OLE Automation day
            // numbers.
            Assert.Equal(new DateTime(2025, 2, 1).ToOADate(), Eval("=DATE(2024,14,1)"));
            // 2024 is a leap year, so February ends on the 29th.
            Assert.Equal(29.0, Eval("=DAY(EOMONTH(DATE(2024,2,10),0))"));
            Assert.Equal("2024-03-05", Eval("=TEXT(DATE(2024,3,5),\"yyyy-mm-dd\")"));
        }

        [Fact]
        public void RowAndColumnWithoutArgumentsUseTheFormulaCell()
        {
            var sheet = new TestSheet();
            Assert.Equal(4.0, sheet.Eval("=ROW()", "C4"));
            Assert.Equal(3.0, sheet.Eval("=COLUMN()", "C4"));
            // ROW of a range gives the row of its first cell.
            Assert.Equal(2.0, sheet.Eval("=ROW(B2:B9)", "C4"));
        }

        [Fact]
        public void UnknownFunctionNamesParseAndGiveNameError()
        {
            // Unknown names still parse, with a null Function, so #NAME? only comes at evaluation.
            var e = (FunctionExpression)Parser.Default.Parse("=MYFUNC(1)", 0, 0, false);
            Assert.Null(e.Function);
            Assert.Equal("MYFUNC", e.FunctionName);
            Assert.Same(CalcError.Name, Eval("=MYFUNC(1)"));
        }

        [Fact]
        public void RelativeReferencesMoveWithTheCell()
        {
            Expression e = Parser.Default.Parse("=A1+$B$2", 0, 0, false);
            // Parsed at A1 and written at C3, the relative part moves two rows and two columns,
            // and the absolute part stays.
            Assert.Equal("C3+$B$2", Parser.Default.Unparse(e, 2, 2, false));
            // At zero-based row 4, column 4, R[1]C[-1] is row 5, column 3, which is D6.
            Expression r = Parser.Default.Parse("=R[1]C[-1]", 4, 4, true);
            Assert.Equal("D6", Parser.Default.Unparse(r, 4, 4, false));
        }
    }
}
