/*
 * Checks the filing deadline and the count of days late for a monthly and a quarterly period,
 * counted to NgayLapKHBS, the date set on the supplementary explanation.
 */
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// The filing deadline and days late the supplementary explanation charges interest on.
    /// </summary>
    [Collection("HTKK")]
    public class LatePaymentTests
    {
        [Fact]
        public void DaysLateCountFromTheDayAfterTheDeadline()
        {
            HTKKPeriodInfo thang = new HTKKPeriodInfo { KieuKy = "M", Thang = "03", Nam = "2024", LoaiToKhai = "B", NgayLapKHBS = "30/04/2024" };
            Assert.Equal(new System.DateTime(2024, 4, 20), GeneralFunctions.GetHanNopToKhai(thang));
            // The deadline is 20/04/2024, so 30/04 is 10 days late, counting the 21st to the 30th;
            // the quarter made on its deadline 31/01/2024 is 0 days late, and an empty date gives
            // 0.
            Assert.Equal(10, GeneralFunctions.SoNgayNopCham(thang));

            HTKKPeriodInfo quy = new HTKKPeriodInfo { KieuKy = "Q", Quy = "4", Nam = "2023", NgayLapKHBS = "31/01/2024" };
            Assert.Equal(new System.DateTime(2024, 1, 31), GeneralFunctions.GetHanNopToKhai(quy));
            Assert.Equal(0, GeneralFunctions.SoNgayNopCham(quy));

            quy.NgayLapKHBS = "";
            Assert.Equal(0, GeneralFunctions.SoNgayNopCham(quy));
        }
    }
}
