using System;
using System.Globalization;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Lenient conversions of cell and field values; a value that does not convert gives the
    /// default instead of an error.
    /// </summary>
    public static class ConvertHelpers
    {
        public static int ConvertToInt(this object value, int defaultValue = 0)
        {
            int result;
            if (value != null && int.TryParse(value.ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// A number written with "." as the decimal point, as cells and data files hold them.
        /// </summary>
        public static double ConvertToDouble(object value)
        {
            double result;
            if (value is double) return (double)value;
            if (value != null && double.TryParse(value.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                return result;
            return 0;
        }

        /// <summary>
        /// A number written in the current culture, as ToString() gives it.
        /// </summary>
        public static double ConvertToDouble1(object value)
        {
            double result;
            if (value is double) return (double)value;
            if (value != null && double.TryParse(value.ToString().Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out result))
                return result;
            return 0;
        }

        /// <summary>
        /// True for a true bool and for the texts "true", "1" and "x" in any case.
        /// </summary>
        public static bool ConvertToBool(object value)
        {
            if (value == null) return false;
            if (value is bool) return (bool)value;
            string text = value.ToString().Trim().ToUpperInvariant();
            return text == "TRUE" || text == "1" || text == "X";
        }

        /// <summary>
        /// Reads a date in the given exact format; DateTime.MinValue when it does not fit.
        /// </summary>
        public static DateTime ConvertToDateTime(string value, string format)
        {
            DateTime result;
            if (value != null && DateTime.TryParseExact(value.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            return DateTime.MinValue;
        }

        public static string ConvertToString(object value)
        {
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static bool IsNulOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value) || value.Trim().Length == 0;
        }
    }
}
