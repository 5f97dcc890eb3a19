using FarPoint.CalcEngine;
using Xunit;

namespace FarPoint.CalcEngine.Tests
{
    /// <summary>
    /// The jobs the grid gives the engine: formulas over cells, functions, errors, names, and the
    /// formula text written back.
    /// </summary>
    public class FormulaJobTests
    {
        [Fact]
        public void ArithmeticOverCellReferences()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 4.0);
            sheet.Set("A2", 2.5);
            sheet.Set("B1", "=A1*A2+1");
            // 4 × 2.5 + 1 = 11.
            Assert.Equal(11.0, sheet.Get("B1"));
        }

        [Fact]
        public void SumAndAverageOverARange()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 1.0);
            sheet.Set("A2", 2.0);
            sheet.Set("A3", 6.0);
            sheet.Set("B1", "=SUM(A1:A3)");
            sheet.Set("B2", "=AVERAGE(A1:A3)");
            Assert.Equal(9.0, sheet.Get("B1"));
            // (1 + 2 + 6) = 9, and 9 / 3 = 3.
            Assert.Equal(3.0, sheet.Get("B2"));
        }

        [Fact]
        public void RecalculatesAfterAnEdit()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 1.0);
            sheet.Set("B1", "=A1*10");
            Assert.Equal(10.0, sheet.Get("B1"));
            // Formulas are evaluated on each read, so the new A1 shows at once.
            sheet.Set("A1", 5.0);
            Assert.Equal(50.0, sheet.Get("B1"));
        }

        [Fact]
        public void IfChoosesABranch()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 75.0);
            sheet.Set("B1", "=IF(A1>=50,\"pass\",\"fail\")");
            Assert.Equal("pass", sheet.Get("B1"));
        }

        [Fact]
        public void VLookupFindsARow()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", "apple");
            sheet.Set("B1", 1.2);
            sheet.Set("A2", "pear");
            sheet.Set("B2", 0.8);
            // Exact match ignores case, so "Pear" finds "pear".
            sheet.Set("C1", "=VLOOKUP(\"Pear\",A1:B2,2,FALSE)");
            Assert.Equal(0.8, sheet.Get("C1"));
        }

        [Fact]
        public void TextFunctionsJoinAndCut()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", "  Hello   World ");
            sheet.Set("B1", "=UPPER(LEFT(TRIM(A1),5))&\"-\"&LEN(TRIM(A1))");
            // TRIM also folds inner runs of spaces to one, so "Hello World" has length 11.
            Assert.Equal("HELLO-11", sheet.Get("B1"));
        }

        [Fact]
        public void DivisionByZeroGivesDiv0()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 3.0);
            // A2 is empty and counts as zero.
            sheet.Set("B1", "=A1/A2");
            // Errors are shared instances, so identity is checked as well as text.
            Assert.Same(CalcError.DivideByZero, sheet.Get("B1"));
            Assert.Equal("#DIV/0!", sheet.Get("B1").ToString());
        }

        [Fact]
        public void IndexPastTheRangeGivesRef()
        {
            var sheet = new TestSheet();
            // Index 5 lies past the three-row range.
            sheet.Set("B1", "=INDEX(A1:A3,5)");
            Assert.Same(CalcError.Reference, sheet.Get("B1"));
        }

        [Fact]
        public void NamedRangeIsSummed()
        {
            var sheet = new TestSheet();
            sheet.Set("A1", 10.0);
            sheet.Set("A2", 20.0);
            // The name holds a parsed expression. Absolute references keep it pointing at A1:A2
            // from any cell. (10 + 20) × 2 = 60.
            sheet.Names["Prices"] = Parser.Default.Parse("$A$1:$A$2", 0, 0, false);
            sheet.Set("C1", "=SUM(Prices)*2");
            Assert.Equal(60.0, sheet.Get("C1"));
        }

        [Fact]
        public void FormulaTextComesBackInA1AndR1C1()
        {
            var sheet = new TestSheet();
            sheet.Set("C3", "=SUM(A1:B2)+$D$4");
            Assert.Equal("SUM(A1:B2)+$D$4", sheet.Formula("C3"));
            // From C3, A1 is two rows and two columns back, and $D$4 stays absolute as R4C4.
            Assert.Equal("SUM(R[-2]C[-2]:R[-1]C[-1])+R4C4", sheet.Formula("C3", true));
        }
    }
}
