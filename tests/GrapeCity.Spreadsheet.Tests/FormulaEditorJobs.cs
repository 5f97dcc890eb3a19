/*
 * Covers the formula-editing services of the formula engine: nested parsing contexts, syntax
 * highlighting of references, functions and lambda parameters, and the _xlfn. prefix for newer
 * functions. It also covers auto-indent of long formulas and the argument tip for a function. The
 * highlight test passes a Collector to Accept, so every entry the visitor reaches is recorded in
 * order and can be filtered by kind.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class FormulaEditorJobs
    {
        /// <summary>
        /// Records each highlight entry unchanged; its Seen list keeps the order of the visits.
        /// </summary>
        private sealed class Collector : ISyntaxHighlighter
        {
            public readonly System.Collections.Generic.List<SyntaxHighlightEntry> Seen = new System.Collections.Generic.List<SyntaxHighlightEntry>();

            public void Visit(SyntaxHighlight highlight, ref SyntaxHighlightEntry entry) => Seen.Add(entry);
        }

        [Fact]
        public void AContextEnteredAtACellNestsInsideTheStyleOfTheOuterContext()
        {
            // As the grid attaches conditional formats: an R1C1 context, each rule parsed in a cell's context entered and left.
            var sheet = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];
            var engine = sheet.Workbook.FormulaEngine;
            // The outer context's false flag selects R1C1 style; inner contexts entered at cells
            // without that flag keep that style.
            engine.EnterContext(sheet, 0, 0, false);
            foreach (var cell in new[] { 1, 2 })
            {
                engine.EnterContext(sheet, cell, cell);
                Assert.False(engine.IsA1Reference);
                engine.ExitContext();
            }
            engine.ExitContext();
            // Once every context has been exited, the engine is back in A1 style, so each
            // EnterContext needs a matching ExitContext.
            Assert.True(engine.IsA1Reference);
        }

        [Fact]
        public void HighlightFindsReferencesFunctionsArgumentsAndParameters()
        {
            var sheet = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];
            var engine = sheet.Workbook.FormulaEngine;
            engine.EnterContext(sheet, 0, 0, true);
            // The formula holds A1:B2 twice and Sheet1!C3 once, plus a lambda with parameter x.
            var h = engine.Highlight("=SUM(A1:B2 , Sheet1!C3, A1:B2)+LAMBDA(x, x*2)(3)", false);
            engine.ExitContext();
            var c = new Collector();
            h.Accept(c, 0, 0);
            var refs = c.Seen.FindAll(e => e.IsReference);
            Assert.Equal(3, refs.Count);
            // The space after the first A1:B2 is counted on that reference as trailing whitespace.
            Assert.Equal(1, refs[0].SuffixWhitespace);
            // Equal ranges share a highlight colour, while a different range gets another colour.
            Assert.Equal(refs[0].ArgbColor, refs[2].ArgbColor);
            Assert.NotEqual(refs[0].ArgbColor, refs[1].ArgbColor);
            // Sheet1!C3 resolves to this sheet, the workbook's first, as its source.
            Assert.Same(sheet, refs[1].FirstSource);
            // Position 8 falls inside "=SUM(A1:B2", so the entry is SUM's call, with its three
            // arguments.
            var sum = h.GetFunctionEntry(8, 0, 0, false);
            Assert.Equal("SUM", sum.Function.Name);
            Assert.Equal(3, sum.Count);
            Assert.True(c.Seen.Exists(e => e.IsParameter));
            // An unclosed IF with a trailing comma is flagged as uncompleted and counts two
            // arguments, the second still empty.
            var open = engine.Highlight("IF(A1>0,", false).GetFunctionEntry(8);
            Assert.True(open.IsUncompleted);
            Assert.Equal(2, open.Count);
        }

        [Fact]
        public void FullSyntaxWritesNewerFunctionsWithTheirPrefixAndReadsItBack()
        {
            var engine = new FormulaEngine();
            // Parsing accepts the _xlfn. prefix, but plain unparsing drops it.
            var e = engine.Parse("_xlfn.CONCAT(\"a\",\"b\")", null, 0, 0);
            Assert.Equal("CONCAT(\"a\",\"b\")", engine.Unparse(e, null, 0, 0));
            // With full syntax turned on, the prefix is written back, and evaluation is the same
            // either way.
            engine.SetIsRequiredFullSyntax(true);
            Assert.Equal("_xlfn.CONCAT(\"a\",\"b\")", engine.Unparse(e, null, 0, 0));
            Assert.Equal("ab", engine.Evaluate(e, null, 0, 0));
        }

        [Fact]
        public void AutoIndentBreaksALongCallIntoIndentedArguments()
        {
            var engine = new FormulaEngine();
            // Each argument goes on its own line, indented by two spaces, with the closing
            // parenthesis alone on the last line; a bare reference stays on one line.
            string laid = engine.AutoIndent("=IF(A1>0,SUM(B1:B9),0)", 100, s => s.Length, 14, 2);
            Assert.Equal(string.Join(System.Environment.NewLine, "=IF(", "  A1>0,", "  SUM(B1:B9),", "  0", ")"), laid);
            Assert.Equal("=A1", engine.AutoIndent("=A1", 100, s => s.Length, 12, 2));
        }

        [Fact]
        public void FunctionTipBoldsTheCurrentArgument()
        {
            var book = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            var tip = IntelliSenseItems.GetFunctionIntelliSense(book, book.FormulaEngine.GetFunction("SUM"), 0, 1, Font.Empty, true, "...");
            Assert.Equal("SUM(number1, [number2], ...)", tip.Text.Text);
            // "[number2]" starts at character 13 of the tip and is 9 characters long; the hit
            // returns argument index 1.
            Assert.Equal(1, tip.HitTest(0, 14, out int start, out int length));
            Assert.Equal((13, 9), (start, length));
        }
    }
}
