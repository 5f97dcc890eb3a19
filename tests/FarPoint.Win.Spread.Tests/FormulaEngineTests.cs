/*
 * Tests formula evaluation and parsing: built-in functions computed on a small sheet, custom
 * functions registered as FunctionInfo subclasses, names given as parsed expressions, parsing and
 * unparsing through the data model, and copied formulas whose references fall off the sheet. Most
 * tests put a formula into a cell with SetFormula and read the computed result with GetValue;
 * others call a Parser directly and look at the expression it returns. Both custom function
 * classes hand back their single argument unchanged, so a result shows what reached the function.
 */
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
        // Column A gets 1 to 5 and column B alternates a, b, a, b, a; C1 holds a date whose
        // weekday number is 2.
        for (int r = 0; r < 5; r++)
        {
            sheet.SetValue(r, 0, r + 1.0);
            sheet.SetText(r, 1, r % 2 == 0 ? "a" : "b");
        }
        sheet.SetValue(0, 2, new System.DateTime(2024, 1, 15));
        // Worked values: SUMIFS over the "a" rows adds 1+3+5 = 9, COUNTIFS finds 2 "b" rows, STDEV
        // of 1..5 is sqrt(2.5) ≈ 1.5811, LARGE(...,2) is 4, and PMT(0.1,2,100) = -10/(1-1.1^-2) ≈
        // -57.619; the last case takes those same arguments from cells (A1/10 = 0.1, A2 = 2).
        var cases = new (string, double)[]
        {
            ("ROUND(PMT(0.1,2,100),4)", -57.619), ("ROUND(STDEV(A1:A5),4)", 1.5811), ("CHOOSE(2,7,8,9)", 8),
            ("SUMIFS(A1:A5,B1:B5,\"a\")", 9), ("COUNTIFS(B1:B5,\"b\")", 2), ("LOG(100)", 2), ("TRUNC(-2.7)", -2),
            ("WEEKDAY(1)", 1), ("LARGE(A1:A5,2)", 4), ("LOOKUP(3,A1:A5)", 3),
            ("WEEKDAY(C1)", 2), ("ROUND(PMT(A1/10,A2,100),4)", -57.619),
        };
        foreach (var (formula, expected) in cases)
        {
            // Every case reuses cell row 5, column 2, so each SetFormula replaces the previous
            // formula before its result is read.
            sheet.SetFormula(5, 2, formula);
            // The precision argument rounds both values to 4 decimal places before comparing, so
            // 1.58113... matches 1.5811.
            Assert.Equal(expected, System.Convert.ToDouble(sheet.GetValue(5, 2)), 4);
        }
    }

    /// <summary>
    /// Takes exactly one argument and returns it as given; the parser test only checks that this
    /// very object is bound into the parsed expression.
    /// </summary>
    private sealed class TwiceFunctionInfo : FarPoint.CalcEngine.FunctionInfo
    {
        public override string Name => "TWICE";
        public override int MinArgs => 1;
        public override int MaxArgs => 1;
        public override object Evaluate(object[] args) => args[0];
    }

    /// <summary>
    /// Answers true to AcceptsReference for every argument and returns its one argument, so
    /// SUM(SAME(Data!A1)) adds up whatever the Data!A1 reference passes through.
    /// </summary>
    private sealed class SameFunctionInfo : FarPoint.CalcEngine.FunctionInfo
    {
        public override string Name => "SAME";
        public override int MinArgs => 1;
        public override int MaxArgs => 1;
        public override bool AcceptsReference(int argument) => true;
        public override object Evaluate(object[] args) => args[0];
    }

    [Fact]
    public void ACustomFunctionsReferenceToAnotherSheetReadsThatSheet()
    {
        var sheet = new SheetView();
        sheet.SetValue(0, 0, 1.0);
        // A second worksheet named "Data" is added to the first sheet's own workbook and wrapped
        // in a SheetView, so a formula on the first sheet can name it.
        var data = new SheetView(((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).Workbook.Worksheets.Add("Data"));
        data.SetValue(0, 0, 5.0);
#pragma warning disable CS0618
        // AddCustomFunction is marked obsolete, so the CS0618 warning is silenced around the call.
        sheet.AddCustomFunction(new SameFunctionInfo());
#pragma warning restore CS0618
        sheet.SetFormula(2, 2, "SUM(SAME(Data!A1))");
        // 5 comes from Data!A1; reading the formula sheet's own A1 instead would give 1.
        Assert.Equal(5.0, System.Convert.ToDouble(sheet.GetValue(2, 2)));
    }

    [Fact]
    public void TheModelParserKeepsACustomFunction()
    {
        var twice = new TwiceFunctionInfo();
        // The custom-function table maps the name written in the formula to the FunctionInfo
        // instance.
        var custom = new System.Collections.Hashtable { { "TWICE", twice } };
        var expression = new FarPoint.Win.Spread.Model.Parser().Parse("TWICE(2)", 0, 0, false, custom, null, null);
        // Same checks identity: the parsed FunctionExpression holds this exact instance, not a
        // copy or a built-in function of that name.
        Assert.Same(twice, Assert.IsType<FarPoint.CalcEngine.FunctionExpression>(expression).Function);
    }

    [Fact]
    public void TheExcel12ParserRejectsASheetQualifiedTokenThatResolvesToNothing()
    {
        var alpha = new SheetView { SheetName = "Alpha" };
        var beta = new SheetView { SheetName = "Beta" };
        // Both sheets' data models go in the list passed as the parser's last argument, so "Beta!"
        // matches a sheet that exists.
        var sheets = new System.Collections.ArrayList { alpha.Models.Data, beta.Models.Data };
        var parser = new FarPoint.Win.Spread.Model.Parser { IsExcel12 = true };
        // Beta exists, but 1A after it is neither a cell nor a name, so in Excel12 mode the parse
        // throws ParseException.
        Assert.Throws<FarPoint.Win.Spread.Model.ParseException>(() => parser.Parse("SUM(Beta!1A,2)", 0, 0, false, null, null, sheets));
    }
}

public class FormulaEngineContextTests
{
    [Fact]
    public void NamesGivenAsExpressionsReadInTheStyleTheirCallersWrite()
    {
        var sheet = new SheetView();
        sheet.RowCount = 6;
        sheet.ColumnCount = 3;
        for (int r = 0; r < 5; r++)
            sheet.SetValue(r, 0, r + 1.0);
        sheet.SetValue(1, 1, 7.0);
        var parser = new FarPoint.CalcEngine.Parser();
#pragma warning disable CS0618
        // The names are absolute: Col is A1:A5 (1 to 5, sum 15) and Cell is B2 (7), so
        // SUM(Col)+Cell = 15 + 7 = 22.
        sheet.AddCustomName("Col", parser.Parse("$A$1:$A$5", 0, 0, false));
        sheet.AddCustomName("Cell", parser.Parse("$B$2", 0, 0, false), true, null);
#pragma warning restore CS0618
        sheet.SetFormula(5, 2, "SUM(Col)+Cell");
        Assert.Equal(22.0, System.Convert.ToDouble(sheet.GetValue(5, 2)));
    }
}

public class FormulaReferenceStyleTests
{
    [Fact]
    public void TheDataModelAndTheSheetReadAndWriteFormulasInTheSheetsStyle()
    {
        var sheet = new SheetView();
        sheet.RowCount = 6;
        sheet.ColumnCount = 4;
        for (int r = 0; r < 3; r++)
            sheet.SetValue(r, 0, r + 1.0);
        // Each formula is parsed, evaluated and unparsed from row 5, column 1 (B6); the unparsed
        // text must equal the input, so the model reads and writes in the sheet's A1 style.
        var model = (FarPoint.Win.Spread.Model.IExpressionSupport2)sheet.Models.Data;
        // Worked values: A1*2 = 1*2 = 2, SUM(A1:A3) = 1+2+3 = 6, and $A$3-B1 = 3-0 = 3 because B1
        // is empty.
        foreach (var (formula, expected) in new (string, double)[] { ("A1*2", 2), ("SUM(A1:A3)", 6), ("$A$3-B1", 3) })
        {
            var e = model.ParseFormula(5, 1, formula);
            Assert.Equal(expected, System.Convert.ToDouble(model.EvaluateExpression(5, 1, e)));
            Assert.Equal(formula, model.UnparseFormula(5, 1, e));
        }
        // A column formula is relative per row: at row 2 it reads A3, so the cell shows 3*10 = 30.
        sheet.Columns[2].Formula = "A1*10";
        Assert.Equal(30.0, System.Convert.ToDouble(sheet.GetValue(2, 2)));
        sheet.Cells[0, 3, 1, 3].FormulaArray = "A1:A2*2";
        // The array formula spans rows 0 and 1 of column 3; it is read from its second cell and
        // comes back with a leading "=".
        Assert.Equal("=A1:A2*2", sheet.GetFormulaArray(1, 3, out _));
    }
}

public class FormulaCopyTests
{
    [Fact]
    public void FormulasCopiedPastTheFirstRowOrColumnReadAndWriteRefErrors()
    {
        var sheet = new SheetView();
        sheet.RowCount = 4;
        sheet.ColumnCount = 6;
        for (int c = 0; c < 6; c++)
            sheet.SetValue(0, c, c + 1.0);
        // F3 sums A1:D1, and A3 adds A1 and A2.
        sheet.SetFormula(2, 5, "SUM(A1:D1)");
        sheet.SetFormula(2, 0, "A1+A2");
        // The data would start four columns, or one column, left of A, and A1 one row above row 1 (not whole row 1 / column A).
        sheet.CopyRange(2, 5, 2, 1, 1, 1, false);
        sheet.CopyRange(2, 5, 2, 4, 1, 1, false);
        sheet.CopyRange(2, 0, 1, 0, 1, 1, false);
        // Each formula text shows #REF! in place of the lost reference, and the cell's value is
        // the #REF! error as well; a reference still on the sheet keeps its shifted form (A2 one
        // row up becomes A1).
        foreach (var (row, column, formula) in new[] { (2, 1, "=SUM(#REF!)"), (2, 4, "=SUM(#REF!)"), (1, 0, "=#REF!+A1") })
        {
            Assert.Equal(formula, sheet.GetFormula(row, column));
            Assert.Equal("#REF!", sheet.GetValue(row, column).ToString());
        }
    }
}
