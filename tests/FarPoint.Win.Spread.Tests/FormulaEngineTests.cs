using FarPoint.Win.Spread;
using Xunit;

public class FormulaEngineTests
{
    [Fact]
    public void FunctionsTheNewerEngineLacksComeFromTheOlderOne()
    {
        var sheet = new SheetView();
        sheet.RowCount = 6;
        sheet.ColumnCount = 3;
        for (int r = 0; r < 5; r++)
        {
            sheet.SetValue(r, 0, r + 1.0);
            sheet.SetText(r, 1, r % 2 == 0 ? "a" : "b");
        }
        var cases = new (string, double)[]
        {
            ("ROUND(PMT(0.1,2,100),4)", -57.619), ("ROUND(STDEV(A1:A5),4)", 1.5811), ("CHOOSE(2,7,8,9)", 8),
            ("SUMIFS(A1:A5,B1:B5,\"a\")", 9), ("COUNTIFS(B1:B5,\"b\")", 2), ("LOG(100)", 2), ("TRUNC(-2.7)", -2),
            ("WEEKDAY(1)", 1), ("LARGE(A1:A5,2)", 4), ("LOOKUP(3,A1:A5)", 3),
        };
        foreach (var (formula, expected) in cases)
        {
            sheet.SetFormula(5, 2, formula);
            Assert.Equal(expected, System.Convert.ToDouble(sheet.GetValue(5, 2)), 4);
        }
    }
}
