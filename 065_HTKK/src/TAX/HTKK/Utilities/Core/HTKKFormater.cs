using System;
using System.Globalization;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Checks and formats of the date, month and year texts typed on the forms (day first).
    /// </summary>
    public static class HTKKFormater
    {
        private static readonly string[] dateFormats = { "d/M/yyyy", "dd/MM/yyyy", "d/M/yy", "ddMMyyyy", "yyyy-MM-dd" };
        private static readonly string[] monthFormats = { "M/yyyy", "MM/yyyy", "MMyyyy", "yyyy-MM" };

        /// <summary>
        /// True for null, empty or blank text.
        /// </summary>
        public static bool isNullString(string text)
        {
            return text == null || text.Trim().Length == 0;
        }

        /// <summary>
        /// Reads a day-first date such as "5/3/2024" or "05/03/2024"; isOk is false (and the
        /// result DateTime.MinValue) when the text is no real date, e.g. "31/02/2024".
        /// </summary>
        public static DateTime ConvertToDateTime(string text, out bool isOk)
        {
            DateTime date = DateTime.MinValue;
            isOk = text != null && DateTime.TryParseExact(text.Trim(), dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            if (!isOk)
                return DateTime.MinValue;
            return date;
        }

        /// <summary>
        /// Rewrites a date as dd/MM/yyyy ("5/3/2024" gives "05/03/2024"); other text is returned
        /// as it came.
        /// </summary>
        public static string FormatDdmmyyyy(string text)
        {
            bool ok;
            DateTime date = ConvertToDateTime(text, out ok);
            return ok ? date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : text;
        }

        public static bool IsMonth(string text)
        {
            int month;
            return int.TryParse((text ?? "").Trim(), out month) && month >= 1 && month <= 12;
        }

        /// <summary>
        /// Four digits, from 1900 on.
        /// </summary>
        public static bool IsYear(string text)
        {
            int year;
            string t = (text ?? "").Trim();
            return t.Length == 4 && int.TryParse(t, out year) && year >= 1900;
        }

        /// <summary>
        /// A stored date (dd/MM/yyyy or the XML form yyyy-MM-dd) as dd/MM/yyyy; text that is no
        /// date comes back unchanged, or empty when blankIfNotDate.
        /// </summary>
        public static string toDateDDMMYYYY(string text, bool blankIfNotDate)
        {
            bool ok;
            DateTime date = ConvertToDateTime(text, out ok);
            if (ok)
                return date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            return blankIfNotDate ? "" : text;
        }

        /// <summary>
        /// A stored month (MM/yyyy, MMyyyy or yyyy-MM) as MM/yyyy; text that is no month comes
        /// back unchanged, or empty when blankIfNotDate.
        /// </summary>
        public static string toDateMMYYYY(string text, bool blankIfNotDate)
        {
            DateTime date;
            if (text != null && DateTime.TryParseExact(text.Trim(), monthFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date.ToString("MM/yyyy", CultureInfo.InvariantCulture);
            return blankIfNotDate ? "" : text;
        }
    }
}
