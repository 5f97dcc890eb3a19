namespace BRASATEC.Extensions.Core
{
    using System;
    using System.Globalization;

    public static class DoubleExtensions
    {
        /// <summary>
        /// The value written out in full, without an exponent where it fits: 0.00001 gives
        /// "0.00001", not "1E-05".
        /// </summary>
        public static string ToFriendlyString(this double value)
        {
            if (!value.IsValid() || Math.Abs(value) >= 1e15 || (value != 0 && Math.Abs(value) < 1e-15))
            {
                return value.ToString(CultureInfo.CurrentCulture);
            }
            return ((decimal)value).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The value with at most the given number of decimals, trailing zeros dropped: 8.25 gives
        /// "8.25", 8.0 gives "8".
        /// </summary>
        public static string ToFriendlyString(this double value, int decimals, CultureInfo culture)
        {
            return Math.Round(value, decimals).ToString("0." + new string('#', Math.Max(decimals, 1)), culture);
        }

        public static string ToFriendlyString(this float value, int decimals, CultureInfo culture)
        {
            return ((double)value).ToFriendlyString(decimals, culture);
        }

        /// <summary>
        /// Whether the value is a finite number (not NaN and not infinite).
        /// </summary>
        public static bool IsValid(this double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
