/*
 * Pins down the date helpers the period form and data file names use: day-first parsing and
 * formatting, month counts, fiscal-year quarters, spreadsheet column letters, and the label, date
 * range and common details a period gets for export.
 */
using System;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// The date rules the period form and the data file names rest on.
    /// </summary>
    [Collection("HTKK")]
    public class PeriodRuleTests
    {
        [Fact]
        public void DatesAreReadDayFirstAndImpossibleDatesRefused()
        {
            bool ok;
            // ConvertToDateTime reads day before month and reports success through ok; 31/02 gives
            // ok false. FormatDdmmyyyy pads day and month to two digits and hands text that isn't
            // a date back unchanged.
            Assert.Equal(new DateTime(2024, 3, 5), HTKKFormater.ConvertToDateTime("5/3/2024", out ok));
            Assert.True(ok);
            HTKKFormater.ConvertToDateTime("31/02/2024", out ok);
            Assert.False(ok);
            Assert.Equal("05/03/2024", HTKKFormater.FormatDdmmyyyy("5/3/2024"));
            Assert.Equal("abc", HTKKFormater.FormatDdmmyyyy("abc"));
            Assert.Equal("03/2024", HTKKFormater.toDateMMYYYY("032024", false));
        }

        [Fact]
        public void QuartersFollowTheFiscalYearStart()
        {
            // From 01/2024 to 03/2025 is 14 months: 12 for the year plus 2.
            Assert.Equal(14, DateUtils.GetSoThang("012024", "032025"));
            Assert.Equal(new[] { "4", "2024" }, GeneralFunctions.GetQuyByNamTC(2, 2025, "01/04").ToArray());
            Assert.Equal(new[] { "1", "2025" }, GeneralFunctions.GetQuyByNamTC(2, 2025, "01/01").ToArray());
            // With the fiscal year starting on day 1 of month 4, quarter 2 of 2024 runs 1 July to
            // 30 September and that fiscal year ends 31 March 2025.
            Assert.Equal(new DateTime(2024, 7, 1), GeneralFunctions.GetNgayDauQuy(2, 2024, 4, 1));
            Assert.Equal(new DateTime(2024, 9, 30), GeneralFunctions.GetNgayCuoiQuy(2, 2024, 4, 1));
            Assert.Equal(new DateTime(2025, 3, 31), GeneralFunctions.NgayCuoiNamTaiChinh(2024, 4, 1));
        }

        [Fact]
        public void ColumnLettersAndNumbersMatch()
        {
            // Columns are one-based: A is 1, Z 26, AA 27, and BE is 2 × 26 + 5 = 57.
            Assert.Equal(57, HTKKFile.ColumnLettersToIndex("BE"));
            Assert.Equal("BE", HTKKFile.ColumnIndexToLetters(57));
            Assert.Equal("Z", HTKKFile.ColumnIndexToLetters(26));
            Assert.Equal("AA", HTKKFile.ColumnIndexToLetters(27));
        }

        /// <summary>
        /// The period's label and ranges the exported declaration carries, and that an imported
        /// one is compared with.
        /// </summary>
        [Fact]
        public void AQuarterIsLabelledAndSpannedForTheExport()
        {
            HTKKPeriodInfo period = new HTKKPeriodInfo { KieuKy = "Q", Quy = "2", Nam = "2024" };
            WinFnProcess.SetKyKeKhai(period);
            // Quarter 2 of 2024 is labelled "2/2024" and spans April to June, by day and by month.
            Assert.Equal("2/2024", period.kyKKhai);
            Assert.Equal("01/04/2024", period.TuNgay);
            Assert.Equal("30/06/2024", period.DenNgay);
            Assert.Equal("04/2024", period.TuThang);
            Assert.Equal("06/2024", period.DenThang);

            HTKKHeaderInfo header = new HTKKHeaderInfo { mst = "0101234567", tenCQTCapCuc = "10100 - Cục Thuế Thành phố Hà Nội" };
            HTKKCMCTTinChungInfo tt = WinFnProcess.GetTTinChung(new System.Xml.XmlDocument().CreateElement("Menu"), new HTKKCMCToKhaiInfo(), period, header);
            // The department's "code - name" label gives the code before the dash and the name
            // after it; with no SoLan set, soLan is "0".
            Assert.Equal("10100", tt.maCQTNoiNop);
            Assert.Equal("Cục Thuế Thành phố Hà Nội", tt.tenCQTNoiNop);
            Assert.Equal("0", tt.soLan);
        }
    }
}
