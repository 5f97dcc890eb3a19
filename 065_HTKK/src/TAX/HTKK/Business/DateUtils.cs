using System;
using System.Globalization;
using TAX.HTKK.Utilities.Core;

namespace TAX.HTKK.Business
{
    /// <summary>
    /// Date arithmetic of tax periods. Formats are named as on the forms: "YYYY" a year,
    /// "DDMMYYYY" a dd/MM/yyyy date, "MMYYYY" a MM/yyyy month.
    /// </summary>
    public class DateUtils
    {
        public DateTime? ToDate(string text, string format)
        {
            DateTime date;
            if (text != null && DateTime.TryParseExact(text.Trim(), NetFormat(format), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return null;
        }

        public string ToString(DateTime date, string format)
        {
            return date.ToString(NetFormat(format), CultureInfo.InvariantCulture);
        }

        private static string NetFormat(string format)
        {
            switch (format)
            {
                case "YYYY": return "yyyy";
                case "MMYYYY": return "MM/yyyy";
                default: return "dd/MM/yyyy";
            }
        }

        /// <summary>
        /// Days from the first date to the second (negative when the second is earlier).
        /// </summary>
        public static int GetSoNgay(DateTime fromDate, DateTime toDate)
        {
            return (toDate.Date - fromDate.Date).Days;
        }

        /// <summary>
        /// Months from one MMyyyy month to another: "012024" to "032025" is 14.
        /// </summary>
        public static int GetSoThang(string fromMonth, string toMonth)
        {
            int m1 = ConvertHelpers.ConvertToInt(fromMonth.Substring(0, 2), 0);
            int y1 = ConvertHelpers.ConvertToInt(fromMonth.Substring(2), 0);
            int m2 = ConvertHelpers.ConvertToInt(toMonth.Substring(0, 2), 0);
            int y2 = ConvertHelpers.ConvertToInt(toMonth.Substring(2), 0);
            return (y2 - y1) * 12 + m2 - m1;
        }

        /// <summary>
        /// The fiscal year running today for a fiscal year starting on the given day and month:
        /// with a start of 1 April, 15 March 2025 is still in fiscal year 2024.
        /// </summary>
        public static int GetNamHienTai(int startDay, int startMonth)
        {
            DateTime today = DateTime.Today;
            DateTime start = new DateTime(today.Year, startMonth, startDay);
            return today >= start ? today.Year : today.Year - 1;
        }
    }
}
