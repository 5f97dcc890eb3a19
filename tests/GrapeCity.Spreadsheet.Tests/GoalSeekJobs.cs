using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Goal seek as its dialog runs it: the input cell changed until the formula gives the target.</summary>
    public class GoalSeekJobs
    {
        [Fact]
        public void InputIsFoundForTheTargetAndPutBackByUndo()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.SetValue(0, 0, 1.0);
            sheet.SetFormula(0, 1, "=A1*A1+3");
            var seek = new GoalSeekCommand(sheet, 0, 1, 12, sheet, 0, 0);
            var result = seek.Execute();
            Assert.True(result.Success);
            Assert.Equal(true, result.CustomData);
            Assert.Equal(3.0, (double)sheet.GetValue(0, 0), 2);
            seek.Undo();
            Assert.Equal(1.0, sheet.GetValue(0, 0));

            // A formula that does not depend on the input has no solution.
            sheet.SetFormula(1, 1, "=A2*0+5");
            Assert.Equal(false, new GoalSeekCommand(sheet, 1, 1, 7, sheet, 1, 0).Execute().CustomData);
        }
    }
}
