using System;
using System.Globalization;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts cell values the way worksheet formulas do: an empty cell is 0 or "", TRUE is 1, a
    /// date is its serial number, and text is read as a number, date or time when it looks like
    /// one. A value that cannot be converted throws InvalidCastException, which the evaluator turns
    /// into #VALUE!.
    /// </summary>
    public static class CalcConvert
    {
        /// <summary>
        /// Whether the value is stored as a number: any numeric type, a date or a time span. Text
        /// holding digits does not count.
        /// </summary>
        public static bool IsNumber(object value)
        {
            return value is double || value is int || value is float || value is decimal || value is long
                || value is short || value is byte || value is sbyte || value is uint || value is ulong
                || value is ushort || value is DateTime || value is TimeSpan;
        }

        public static double ToDouble(object value)
        {
            double result = 0.0;
            if (TryConvert(value, ref result))
            {
                return result;
            }
            throw new InvalidCastException();
        }

        /// <summary>
        /// Like ToDouble, but reports failure instead of throwing; result is left unchanged then.
        /// </summary>
        public static bool TryConvert(object value, ref double result)
        {
            if (value == null || value is CalcMissingArgument)
            {
                result = 0.0;
                return true;
            }
            if (value is double)
            {
                result = (double)value;
                return true;
            }
            if (value is bool)
            {
                result = (bool)value ? 1.0 : 0.0;
                return true;
            }
            if (value is DateTime)
            {
                result = ((DateTime)value).ToOADate();
                return true;
            }
            if (value is TimeSpan)
            {
                result = ((TimeSpan)value).TotalDays;
                return true;
            }
            if (value is string)
            {
                return TryParseNumber((string)value, ref result);
            }
            if (value is CalcError || value is CalcArray || value is CalcReference)
            {
                return false;
            }
            if (value is IConvertible)
            {
                try
                {
                    result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Text such as "12", "1,234.5", "$5", "50%" (0.5), "1E3", a date or a time. Empty text is
        /// not a number.
        /// </summary>
        internal static bool TryParseNumber(string s, ref double result)
        {
            s = s.Trim();
            if (s.Length == 0)
            {
                return false;
            }
            CultureInfo culture = CultureInfo.CurrentCulture;
            double d;
            bool percent = s.EndsWith("%");
            string body = percent ? s.Substring(0, s.Length - 1).TrimEnd() : s;
            if (double.TryParse(body, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowParentheses, culture, out d)
                || double.TryParse(body, NumberStyles.Currency, culture, out d))
            {
                result = percent ? d / 100.0 : d;
                return true;
            }
            if (percent)
            {
                return false;
            }
            DateTime dt;
            if (DateTime.TryParse(s, culture, DateTimeStyles.NoCurrentDateDefault, out dt))
            {
                // A time alone parses onto day 1 of year 1; it stands for a fraction of a day.
                if (dt.Date == DateTime.MinValue.Date)
                {
                    result = dt.TimeOfDay.TotalDays;
                }
                else
                {
                    result = dt.ToOADate();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Truncates toward zero, as worksheet functions do with counts and indexes (2.9 gives 2).
        /// </summary>
        public static int ToInt(object value)
        {
            double d = ToDouble(value);
            if (d >= int.MaxValue)
            {
                return int.MaxValue;
            }
            if (d <= int.MinValue)
            {
                return int.MinValue;
            }
            return (int)d;
        }

        /// <summary>
        /// Numbers are TRUE unless zero; text must read TRUE or FALSE (any case); an empty cell is
        /// FALSE.
        /// </summary>
        public static bool ToBool(object value)
        {
            if (value == null || value is CalcMissingArgument)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            if (value is string)
            {
                string s = ((string)value).Trim();
                if (string.Compare(s, "TRUE", true, CultureInfo.InvariantCulture) == 0)
                {
                    return true;
                }
                if (string.Compare(s, "FALSE", true, CultureInfo.InvariantCulture) == 0)
                {
                    return false;
                }
                throw new InvalidCastException();
            }
            double d = 0.0;
            if (TryConvert(value, ref d))
            {
                return d != 0.0;
            }
            throw new InvalidCastException();
        }

        /// <summary>
        /// Text of a value as formulas join it: numbers with up to 15 significant digits, TRUE or
        /// FALSE, an error's own text, and "" for an empty cell.
        /// </summary>
        public static string ToString(object value)
        {
            if (value == null || value is CalcMissingArgument)
            {
                return string.Empty;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is bool)
            {
                return (bool)value ? "TRUE" : "FALSE";
            }
            if (value is CalcError)
            {
                return value.ToString();
            }
            if (IsNumber(value))
            {
                return FormatNumber(ToDouble(value));
            }
            if (value is CalcArray || value is CalcReference)
            {
                throw new InvalidCastException();
            }
            return value.ToString();
        }

        internal static string FormatNumber(double d)
        {
            return d.ToString("G15", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A date serial number, counted as OLE Automation dates are (0 is 1899-12-30, so from
        /// 1900-03-01 on it matches the worksheet serial), or a date/time text.
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            if (value is TimeSpan)
            {
                return DateTime.FromOADate(((TimeSpan)value).TotalDays);
            }
            if (value is string)
            {
                DateTime dt;
                if (DateTime.TryParse(((string)value).Trim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                {
                    return dt;
                }
            }
            double d = ToDouble(value);
            if (d < -657435.0 || d >= 2958466.0)
            {
                throw new InvalidCastException();
            }
            return DateTime.FromOADate(d);
        }

        public static TimeSpan ToTimeSpan(object value)
        {
            if (value is TimeSpan)
            {
                return (TimeSpan)value;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).TimeOfDay;
            }
            return TimeSpan.FromDays(ToDouble(value));
        }
    }
}
