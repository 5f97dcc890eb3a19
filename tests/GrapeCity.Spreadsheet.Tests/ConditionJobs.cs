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
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            sheet.SetValue(1, 0, 5.0);
            var rule = new ClassicCfRule(ClassicCfRuleType.ContainsBlanks);
            rule.Formatting.Fill = new Fill(Color.FromArgb(200, 0, 0));

            var group = sheet.FormatConditions.Add(new[] { new Reference(0, 0, 1, 0) }, rule, false);

            Assert.Same(group, rule.GetRangeItem());
            Assert.Equal(Color.FromArgb(200, 0, 0), sheet.FormatConditions.Execute(0, 0, null).Format.Fill.BackgroundColor);
            Assert.False(sheet.FormatConditions.Execute(1, 0, null).IsMatchedStylishRule());
        }

        [Fact]
        public void PercentAndPercentileThresholdsGivenByFormulasAreEvaluated()
        {
            var sheet = new WorkbookSet().Workbooks.Add().Worksheets[0];
            for (int i = 0; i <= 10; i++) sheet.SetValue(i, 0, i * 10.0);
            sheet.SetValue(0, 1, 80.0);
            var engine = sheet.Workbook.FormulaEngine;
            var percent = new IconSetCfRule(IconSetType.ThreeArrows);
            percent.SetValue(1, CfValue.FromFormula("=$B$1-40", CfValueType.Percent, engine));
            percent.SetValue(2, CfValue.FromFormula("=$B$1", CfValueType.Percent, engine));
            sheet.FormatConditions.Add(new[] { new Reference(0, 0, 10, 0) }, percent, false);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { 30, 40, 80 }.Select(v => sheet.FormatConditions.Execute(v / 10, 0, null).Icon.IconId));

            var percentile = new IconSetCfRule(IconSetType.ThreeArrows);
            percentile.SetValue(1, CfValue.FromFormula("=10*2", CfValueType.Percentile, engine));
            percentile.SetValue(2, CfValue.FromFormula("=90", CfValueType.Percentile, engine));
            sheet.FormatConditions.Add(new[] { new Reference(0, 0, 10, 0) }, percentile, false);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { 10, 20, 90 }.Select(v => sheet.FormatConditions.Execute(v / 10, 0, null).Icon.IconId));
        }
    }
}
