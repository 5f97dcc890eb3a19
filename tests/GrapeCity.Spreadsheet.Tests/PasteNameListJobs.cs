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

        [Fact]
        public void NamesAreListedByTheScopesAndOptionsAsked()
        {
            var book = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            var sheet = book.Worksheets[0];
            book.Names.Add("Rate", "=Sheet1!$A$1");
            book.Names.Add("Half", "=0.5");
            sheet.Names.Add("Local", "=Sheet1!$B$1");
            string Listed(IName[] names) => string.Join(",", System.Linq.Enumerable.Select(names, n => n.Name));
            // As the grid saves a sheet's names: the workbook's (scope 1), then the sheet's own (scope 2), each once.
            Assert.Equal("Rate,Half", Listed(book.Names.GetNames((FilterOptions)2, (FilterScopes)1, true)));
            Assert.Equal("Local", Listed(sheet.Names.GetNames((FilterOptions)2, (FilterScopes)2, true)));
            // As the grid asks whether a sheet holds anything: names holding a cell, of the workbook and every sheet.
            Assert.Equal("Rate,Local", Listed(book.Names.GetNames(FilterOptions.ContainsCell, FilterScopes.WorkbookAndAllWorksheets, false)));
        }
    }
}
