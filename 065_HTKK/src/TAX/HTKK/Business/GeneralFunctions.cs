using System;
using System.Collections.Generic;
using System.Globalization;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Period arithmetic (quarters of a calendar or fiscal year, filing deadlines, days of late
    /// filing) and the shared variables of the forms.
    /// </summary>
    public static partial class GeneralFunctions
    {
        /// <summary>
        /// Flags and values a form's handlers leave for the shared code, e.g. "QuocTich".
        /// </summary>
        public static Dictionary<string, string> dicVar = new Dictionary<string, string>();

        public static int QuarterToFirstMonth(int quarter)
        {
            return quarter * 3 - 2;
        }

        public static int QuarterToLastMonth(int quarter)
        {
            return quarter * 3;
        }

        /// <summary>
        /// First day of a quarter of the (fiscal) year starting on the given month and day:
        /// quarter 2 of 2024 starting 1/1 begins 01/04/2024; starting 1/4 it begins 01/07/2024.
        /// </summary>
        public static DateTime GetNgayDauQuy(int quarter, int year, int startMonth, int startDay)
        {
            return new DateTime(year, startMonth, startDay).AddMonths(3 * (quarter - 1));
        }

        /// <summary>
        /// Last day of that quarter.
        /// </summary>
        public static DateTime GetNgayCuoiQuy(int quarter, int year, int startMonth, int startDay)
        {
            return GetNgayDauQuy(quarter, year, startMonth, startDay).AddMonths(3).AddDays(-1);
        }

        /// <summary>
        /// Last day of the fiscal year starting on the given day of the given year.
        /// </summary>
        public static DateTime NgayCuoiNamTaiChinh(int year, int startMonth, int startDay)
        {
            return new DateTime(year, startMonth, startDay).AddYears(1).AddDays(-1);
        }

        /// <summary>
        /// The fiscal quarter and fiscal year holding the given month, for a fiscal year starting
        /// on "dd/MM": month 2 of 2025 with a start of 01/04 is quarter 4 of 2024. Returns
        /// [quarter, year].
        /// </summary>
        public static List<string> GetQuyByNamTC(int month, int year, string ngayBatDauNamTC)
        {
            List<string> result = new List<string>();
            string[] parts = (ngayBatDauNamTC ?? "").Split('/');
            int startMonth = parts.Length > 1 ? ConvertHelpers.ConvertToInt(parts[1], 1) : 1;
            if (startMonth < 1 || startMonth > 12) startMonth = 1;
            int offset = (month - startMonth + 12) % 12;
            int fiscalYear = month >= startMonth ? year : year - 1;
            result.Add((offset / 3 + 1).ToString());
            result.Add(fiscalYear.ToString());
            return result;
        }

        /// <summary>
        /// True when the row holds anything besides its columns' defaults (the row number, the
        /// column with no Path, aside), so it has to be checked (and kept).
        /// </summary>
        public static bool HaveToValidateRow(HTKKCMCRowInfo rowsInfo, string[] values)
        {
            for (int i = 0; i < rowsInfo.Cells.Count && i < values.Length; i++)
            {
                if (string.IsNullOrEmpty(rowsInfo.Cells[i].Path))
                    continue;
                string value = values[i] ?? "";
                string defaultValue = rowsInfo.Cells[i].DefaultValue ?? "";
                if (value.Trim() != defaultValue.Trim())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The filing deadline of the period: the 20th of the next month for a month; the last day
        /// of the month after a quarter (or half-year); the last day of the third month after a
        /// year; ten days after a single date or date range.
        /// </summary>
        public static DateTime GetHanNopToKhai(HTKKPeriodInfo periodInfo)
        {
            int year = ConvertHelpers.ConvertToInt(periodInfo.Nam, DateTime.Today.Year);
            switch (periodInfo.KieuKy)
            {
                case "M":
                    return new DateTime(year, ConvertHelpers.ConvertToInt(periodInfo.Thang, 1), 1).AddMonths(1).AddDays(19);
                case "Q":
                    {
                        DateTime end = GetNgayCuoiQuy(ConvertHelpers.ConvertToInt(periodInfo.Quy, 1), year, 1, 1);
                        return end.AddDays(1).AddMonths(1).AddDays(-1);
                    }
                case "K":
                case "D_D":
                case "D":
                    {
                        bool ok;
                        DateTime end = HTKKFormater.ConvertToDateTime(periodInfo.KieuKy == "D" ? periodInfo.Ngay + "/" + periodInfo.Thang + "/" + periodInfo.Nam : periodInfo.DenNgay, out ok);
                        if (!ok) end = new DateTime(year, 12, 31);
                        if (periodInfo.KieuKy == "K") return end.AddDays(1).AddMonths(1).AddDays(-1);
                        return end.AddDays(10);
                    }
                default:
                    {
                        bool ok;
                        DateTime end = HTKKFormater.ConvertToDateTime(periodInfo.DenNgay, out ok);
                        if (!ok) end = new DateTime(year, 12, 31);
                        return end.AddDays(1).AddMonths(3).AddDays(-1);
                    }
            }
        }

        /// <summary>
        /// Days from the day after the deadline to the supplementary declaration's date
        /// (NgayLapKHBS, dd/MM/yyyy); 0 when it is not later than the deadline or not set.
        /// </summary>
        public static int SoNgayNopCham(HTKKPeriodInfo periodInfo)
        {
            bool ok;
            DateTime ngayLap = HTKKFormater.ConvertToDateTime(periodInfo.NgayLapKHBS, out ok);
            if (!ok) return 0;
            int days = DateUtils.GetSoNgay(GetHanNopToKhai(periodInfo), ngayLap);
            return days > 0 ? days : 0;
        }
    }
}
