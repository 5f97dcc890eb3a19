using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>Value helpers of the calculation engine for its hosts.</summary>
    public static class CalcHelper
    {
        /// <summary>
        /// The number a cell value holds when it is one: any numeric type (and a numeric primitive value); false for empty
        /// values, text, logicals and errors, which show as themselves.
        /// </summary>
        public static bool TryConvertToNumber(object value, out double number)
        {
            number = 0;
            if (value is IReadonlyPrimitiveValue primitive)
                value = primitive.GetObject(null, true);
            switch (value)
            {
                case double d: number = d; return true;
                case float f: number = f; return true;
                case decimal m: number = (double)m; return true;
                case int i: number = i; return true;
                case long l: number = l; return true;
                case short s: number = s; return true;
                case byte b: number = b; return true;
                case sbyte sb: number = sb; return true;
                case uint ui: number = ui; return true;
                case ulong ul: number = ul; return true;
                case ushort us: number = us; return true;
                default: return false;
            }
        }

        /// <summary>
        /// The date of a worksheet serial number: day 1 is 1 January 1900 (1904: day 0 is 1 January 1904), the fraction the
        /// time of day. False for serials past 31 December 9999, NaN, and negative ones unless <paramref name="allowNegative"/>.
        /// </summary>
        public static bool TryToDate(double serial, bool date1904, bool allowNegative, out DateTime date)
        {
            date = DateTime.MinValue;
            if (double.IsNaN(serial) || double.IsInfinity(serial) || (serial < 0 && !allowNegative)) return false;
            double oa = date1904 ? serial + 1462 : serial < 61 ? serial + 1 : serial;
            // The worksheet counts a 29 February 1900 that never was: serials before 1 March 1900 are one day behind OLE dates.
            if (oa < -657434 || oa > 2958465.99999999) return false;
            date = DateTime.FromOADate(oa);
            return true;
        }

        /// <summary>True when the value is a number (<see cref="TryConvertToNumber"/>).</summary>
        public static bool IsNumericValue(object value) => TryConvertToNumber(value, out _);

        /// <summary>The date of a worksheet serial number (<see cref="TryToDate"/>; a negative serial only with <paramref name="allowOverflow"/>); MinValue when it has none.</summary>
        public static DateTime ToDate(double serial, bool date1904, bool allowOverflow) => TryToDate(serial, date1904, allowOverflow, out var date) ? date : DateTime.MinValue;

        /// <summary>The worksheet serial number of a date, as <see cref="TryToDate"/> reads it back; NaN for a date before the first day unless <paramref name="allowOverflow"/>.</summary>
        public static double ToNumber(DateTime date, bool date1904, bool allowOverflow)
        {
            double oa = date.ToOADate(), serial = date1904 ? oa - 1462 : oa < 61 ? oa - 1 : oa;
            return serial < 0 && !allowOverflow ? double.NaN : serial;
        }

        /// <summary>The least and greatest of the values (NaN skipped); MaxValue and MinValue when there are none.</summary>
        public static void MinMax(double[] values, out double min, out double max) => MinMax(values, out min, out max, double.MinValue);

        /// <summary>The least and greatest of the values not below <paramref name="lowerBound"/> (NaN skipped).</summary>
        public static void MinMax(double[] values, out double min, out double max, double lowerBound)
        {
            min = double.MaxValue;
            max = double.MinValue;
            if (values == null) return;
            foreach (var v in values)
            {
                if (double.IsNaN(v) || v < lowerBound) continue;
                if (v < min) min = v;
                if (v > max) max = v;
            }
        }

        /// <summary>The smooth step from 0 (at or below <paramref name="edge0"/>) to 1 (at or above <paramref name="edge1"/>): 3t^2 - 2t^3.</summary>
        public static double Smoothstep(double edge0, double edge1, double x)
        {
            double t = edge1 == edge0 ? (x < edge0 ? 0 : 1) : Math.Max(0, Math.Min(1, (x - edge0) / (edge1 - edge0)));
            return t * t * (3 - 2 * t);
        }
    }
}
