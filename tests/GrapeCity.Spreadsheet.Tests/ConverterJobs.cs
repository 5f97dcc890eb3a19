using GrapeCity.Spreadsheet.Data;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Colours written into formulas as text by the grid's data visualization dialog and read back.</summary>
    public class ConverterJobs
    {
        [Fact]
        public void ColoursGoToTextAndBackWithTheirTransparency()
        {
            var workbook = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            string opaque = BuiltInConverters.ColorConverter.ConvertBack<string>(Color.FromArgb(0x12, 0x34, 0x56), workbook);
            string seeThrough = BuiltInConverters.ColorConverter.ConvertBack<string>(Color.FromArgb(unchecked((int)0x80123456)), workbook);

            Assert.Equal("#123456", opaque);
            Assert.Equal("#80123456", seeThrough);
            Assert.Equal(Color.FromArgb(unchecked((int)0x80123456)), BuiltInConverters.ColorConverter.Convert(seeThrough, workbook));
            Assert.Equal(string.Empty, BuiltInConverters.ColorConverter.ConvertBack<string>(Color.Empty, workbook));
        }
    }
}
