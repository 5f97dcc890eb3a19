using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>The "paste list" of the paste name dialog: names and what they refer to written into the sheet.</summary>
    public class PasteNameListJobs
    {
        [Fact]
        public void NamesAndTheirReferencesAreWrittenAsTextAndUndone()
        {
            var sheet = (Worksheet)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            sheet.Workbook.Names.Add("Rate", "=Sheet1!$A$1");
            var paste = new PasteDefinedNameListCommand(sheet, 4, 2, 1, 2);
            Assert.True(paste.Execute().Success);
            Assert.Equal("Rate", sheet.GetValue(4, 2));
            Assert.Equal(sheet.Workbook.Names["Rate"].RefersTo, sheet.GetValue(4, 3));
            Assert.False(sheet.HasFormula(4, 3));
            paste.Undo();
            Assert.Null(sheet.GetValue(4, 2));
        }
    }
}
