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
    }
}
