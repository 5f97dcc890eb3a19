/*
 * Checks conditional format rules added to ranges with FormatConditions.Add and evaluated one cell
 * at a time with Execute. It covers a blanks rule; two rules on one range, where the rule added
 * first takes priority; a date rule for yesterday, taken relative to today; an above-average rule
 * with its equals and standard-deviation settings; and icon-set thresholds given by formulas, as
 * percent and as percentile.
 */
using System.Linq;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Conditional format rules the grid's rule dialogs put on ranges one by one and the result it asks for a cell.</summary>
    public class ConditionJobs
    {
        [Fact]
        public void RulePutOnRangesFormatsOnlyTheCellsItMatches()
        {
            // Row 0 stays empty and row 1 holds 5, so the ContainsBlanks rule matches only row 0.
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.SetValue(1, 0, 5.0);
            var rule = new ClassicCfRule(ClassicCfRuleType.ContainsBlanks);
            rule.Formatting.Fill = new Fill(Color.FromArgb(200, 0, 0));

            var group = sheet.FormatConditions.Add(new[] { new Reference(0, 0, 1, 0) }, rule, false);

            // Add returns the range item, and the rule is expected to point back to it.
            Assert.Same(group, rule.GetRangeItem());
            Assert.Equal(Color.FromArgb(200, 0, 0), sheet.FormatConditions.Execute(0, 0, null).Format.Fill.BackgroundColor);
            Assert.False(sheet.FormatConditions.Execute(1, 0, null).IsMatchedStylishRule());
        }

        [Fact]
        public void RulesApplyByPriorityDatesByTodayAndAveragesWithTheirSettings()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            var red = Color.FromArgb(200, 0, 0);
            var blue = Color.FromArgb(0, 0, 200);
            sheet.SetValue(0, 0, System.DateTime.Today.AddDays(-1));
            sheet.SetValue(1, 0, System.DateTime.Today);
            var yesterday = new ClassicCfRule(ClassicCfRuleType.TimePeriod) { DateOperator = Win.ConditionalFormatting.DateOperator.Yesterday };
            yesterday.Formatting.Fill = new Fill(red);
            var blanks = new ClassicCfRule(ClassicCfRuleType.NotContainsBlanks);
            blanks.Formatting.Fill = new Fill(blue);
            // Yesterday is added first and wins on row 0, where both rules match; row 1 holds
            // today, so only the not-blank rule colours it.
            sheet.FormatConditions.Add(new[] { new Reference(0, 0, 1, 0) }, yesterday, false);
            sheet.FormatConditions.Add(new[] { new Reference(0, 0, 1, 0) }, blanks, false);
            Assert.Equal(red, sheet.FormatConditions.Execute(0, 0, null).Format.Fill.BackgroundColor);
            Assert.Equal(blue, sheet.FormatConditions.Execute(1, 0, null).Format.Fill.BackgroundColor);

            // 1, 2, 3, 4, 5: average 3, population standard deviation about 1.41.
            for (int i = 0; i < 5; i++) sheet.SetValue(i, 2, i + 1.0);
            var above = new ClassicCfRule(ClassicCfRuleType.AboveAverage) { EqualsIncluded = true };
            above.Formatting.Fill = new Fill(red);
            sheet.FormatConditions.Add(new[] { new Reference(0, 2, 4, 2) }, above, false);
            Assert.True(sheet.FormatConditions.Execute(2, 2, null).IsMatchedStylishRule());
            // With StdDev set to 1 the threshold becomes 3 + 1.41, about 4.41, so 4 in row 3 fails
            // and 5 in row 4 passes.
            above.EqualsIncluded = false;
            above.StdDev = 1;
            Assert.False(sheet.FormatConditions.Execute(3, 2, null).IsMatchedStylishRule());
            Assert.True(sheet.FormatConditions.Execute(4, 2, null).IsMatchedStylishRule());
        }

        [Fact]
        public void PercentAndPercentileThresholdsGivenByFormulasAreEvaluated()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            // Column A holds 0, 10, ... 100, and B1 holds 80 for the threshold formulas to read.
            for (int i = 0; i <= 10; i++) sheet.SetValue(i, 0, i * 10.0);
            sheet.SetValue(0, 1, 80.0);
            var engine = sheet.Workbook.FormulaEngine;
            var percent = new IconSetCfRule(IconSetType.ThreeArrows);
            // The thresholds are 80-40 = 40 percent and 80 percent of the range 0 to 100, so 30
            // gets icon 0, 40 gets icon 1 and 80 gets icon 2.
            percent.SetValue(1, CfValue.FromFormula("=$B$1-40", CfValueType.Percent, engine));
            percent.SetValue(2, CfValue.FromFormula("=$B$1", CfValueType.Percent, engine));
            sheet.FormatConditions.Add(new[] { new Reference(0, 0, 10, 0) }, percent, false);
            // v / 10 turns each value into its row, since row i holds i * 10.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { 30, 40, 80 }.Select(v => sheet.FormatConditions.Execute(v / 10, 0, null).Icon.IconId));

            var percentile = new IconSetCfRule(IconSetType.ThreeArrows);
            // Over 0 to 100 in steps of 10, the 20th percentile is 20 and the 90th is 90, so 10,
            // 20 and 90 get icons 0, 1 and 2.
            percentile.SetValue(1, CfValue.FromFormula("=10*2", CfValueType.Percentile, engine));
            percentile.SetValue(2, CfValue.FromFormula("=90", CfValueType.Percentile, engine));
            sheet.FormatConditions.Add(new[] { new Reference(0, 0, 10, 0) }, percentile, false);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { 10, 20, 90 }.Select(v => sheet.FormatConditions.Execute(v / 10, 0, null).Icon.IconId));
        }
    }
}
