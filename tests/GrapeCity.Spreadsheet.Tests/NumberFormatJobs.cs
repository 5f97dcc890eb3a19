/*
 * Checks the text, colour and fill position that a cell's effective style formatter gives for
 * conditional, elapsed-time, fraction and accounting number formats. Each check writes a value and
 * a format into one cell, reads the effective style back, and formats it with
 * FormatOptions.AllowRepeat so the fill position is reported.
 */
using System.Globalization;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Cells formatted as the grid's cell painter formats them: the style's formatter, the fill of the cell allowed.</summary>
    public class NumberFormatJobs
    {
        [Fact]
        public void FormatCodesPaintAsTheyDefine()
        {
            var sheet = (Worksheet)new WorkbookSet(CultureInfo.InvariantCulture).Workbooks.Add().ActiveSheet;
            // Every call reuses cell A1, so each call replaces the value and format set by the
            // previous call. The value is formatted as read back from the sheet, not as it was
            // passed in.
            FormatResult Paint(object value, NumberFormat format)
            {
                sheet.SetValue(0, 0, value);
                sheet.SetStyleFormat(0, 0, 1, 1, new StyleFormat { NumberFormat = format });
                var style = sheet.GetEffectiveStyle(0, 0);
                return style.GetFormatter(sheet.Workbook, CultureInfo.InvariantCulture).Format(sheet.GetValue(0, 0), FormatOptions.AllowRepeat);
            }
            // 25000 meets the [>=1000] condition, and the trailing comma divides it by 1000, which
            // gives "25K". 5 falls to the second section, so it shows as plain "5" and carries the
            // red colour code.
            var thousands = new NumberFormat("[>=1000]#,##0,\"K\";[Red]0");
            Assert.Equal("25K", Paint(25000.0, thousands).Text);
            Assert.Equal("5", Paint(5.0, thousands).Text);
            Assert.Equal(FormatColorEnum.Red, Paint(5.0, thousands).ColorCode);

            // 1.5 days is shown as 36 hours, so the hour count runs past 24 instead of wrapping.
            // The next value is 121.5 seconds as a fraction of a day, which shows as 2 minutes and
            // 1.5 seconds.
            Assert.Equal("36:00:00", Paint(1.5, BuiltInNumberFormats.GetBuiltInNumberFormat(46)).Text);
            Assert.Equal("02:01.5", Paint((2 * 60 + 1.5) / 86400, BuiltInNumberFormats.GetBuiltInNumberFormat(47)).Text);
            // With [m], 5405 seconds shows as 90 whole minutes, so minutes run past 60 instead of
            // wrapping into hours.
            Assert.Equal("90:05", Paint((90 * 60 + 5) / 86400.0, new NumberFormat("[m]:ss")).Text);

            Assert.Equal("1 1/4", Paint(1.25, BuiltInNumberFormats.GetBuiltInNumberFormat(12)).Text);
            // 0.3125 is exactly 5/16. The padding spaces stand where the absent whole part would
            // be. With "?/8", 0.4 × 8 = 3.2, which rounds to 3/8.
            Assert.Equal("  5/16", Paint(0.3125, BuiltInNumberFormats.GetBuiltInNumberFormat(13)).Text);
            Assert.Equal("3/8", Paint(0.4, new NumberFormat("?/8")).Text);

            var accounting = Paint(1234.5, BuiltInNumberFormats.GetBuiltInNumberFormat(44));
            // Text contains the fill character, and RepeatIndex 2 points at the space after "$",
            // where the painter widens the cell. UnformattedText and GetText both drop that fill.
            Assert.Equal(" $ 1,234.50 ", accounting.Text);
            Assert.Equal(2, accounting.RepeatIndex);
            Assert.Equal(" $1,234.50 ", accounting.UnformattedText);
            Assert.Equal(" $1,234.50 ", sheet.GetText(0, 0));
        }
    }
}
