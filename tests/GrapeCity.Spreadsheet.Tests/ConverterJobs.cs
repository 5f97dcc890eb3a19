/*
 * Checks what the grid's converters and models give its dialogs: colours turned into text and
 * back, the source data of a sparkline group, and which workbook names count as parameters.
 */
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Data;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>What the grid's dialogs show and read back: colours written into formulas, the data range of a sparkline group, workbook parameters.</summary>
    public class ConverterJobs
    {
        [Fact]
        public void ColoursGoToTextAndBackWithTheirTransparency()
        {
            var workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            string opaque = BuiltInConverters.ColorConverter.ConvertBack<string>(Color.FromArgb(0x12, 0x34, 0x56), workbook);
            // An alpha of 0x80 is kept as a leading byte in #AARRGGBB form, while a fully opaque
            // colour is written as #RRGGBB.
            string seeThrough = BuiltInConverters.ColorConverter.ConvertBack<string>(Color.FromArgb(unchecked((int)0x80123456)), workbook);

            Assert.Equal("#123456", opaque);
            Assert.Equal("#80123456", seeThrough);
            Assert.Equal(Color.FromArgb(unchecked((int)0x80123456)), BuiltInConverters.ColorConverter.Convert(seeThrough, workbook));
            // Color.Empty is written as an empty string.
            Assert.Equal(string.Empty, BuiltInConverters.ColorConverter.ConvertBack<string>(Color.Empty, workbook));
        }
    
        [Fact]
        public void SparklineGroupShowsTheBlockItsSparklinesRead()
        {
            var sheet = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];
            Assert.True(SparklineCommand.AddSparklineGroup(sheet, SparkType.Line, "A1:C2", "E1:E2").Execute().Success);

            ISparklineGroup group = sheet.Sparklines[0, 4].Group;

            // SourceData is the whole data block, qualified with the sheet name, rather than the
            // row that a single sparkline reads.
            Assert.Equal(sheet.Name + "!A1:C2", group.SourceData);
        }
    
        [Fact]
        public void OnlyWorkbookNamesStandingForAValueAreParameters()
        {
            var workbook = new WorkbookSet().Workbooks.Add();
            var sheet = workbook.Worksheets[0];
            // Only a name defined on the workbook and standing for a value qualifies; a name that
            // refers to cells, or one defined on a sheet, does not.
            workbook.Names.Add("Slicer_Region", "=#N/A");
            workbook.Names.Add("Cells", "=" + sheet.Name + "!$A$1");
            sheet.Names.Add("Local", "=#N/A");

            Assert.True(workbook.Names.Find("Slicer_Region").ValidWorkbookParameter);
            Assert.False(workbook.Names.Find("Cells").ValidWorkbookParameter);
            Assert.False(sheet.Names.Find("Local").ValidWorkbookParameter);
        }
    }
}
