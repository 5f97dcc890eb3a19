/*
 * Turns cell values into whole-day DateTime values and measures the spans between them for the
 * date and bond functions. TryDate, TryCoupon, TryBasis and GetHolidays report bad input as a
 * returned CalcError, with null meaning success. Days and YearFraction apply the day-count bases.
 * PreviousCoupon, NextCoupon and CouponCount all walk a coupon schedule backward from maturity
 * through AddMonths, so an end-of-month maturity keeps month-end coupons. GetHolidays fills a set
 * owned by the caller, which IsWorkday then reads, so both depend on the date-only values that
 * TryDate produces.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Date serial numbers and the day-count bases of the date and bond functions: 0 US 30/360,
    /// 1 actual/actual, 2 actual/360, 3 actual/365, 4 European 30/360.
    /// </summary>
    internal static class DateHelper
    {
        internal static CalcError TryDate(object value, out DateTime date)
        {
            // Assigned first so the out parameter is set even on the error returns.
            date = DateTime.MinValue;
            double d;
            CalcError error = CalcHelper.TryNumber(value, out d);
            if (error != null)
            {
                return error;
            }
            // Serials outside [0, 2958466) are rejected with #NUM! before DateTime.FromOADate sees
            // them.
            if (d < 0 || d >= 2958466)
            {
                return CalcError.Number;
            }
            // Flooring drops the time of day, so 45000.75 and 45000 give the same date, and dates
            // read here compare as whole days.
            date = DateTime.FromOADate(Math.Floor(d));
            return null;
        }

        internal static double Serial(DateTime date)
        {
            // Any time part is dropped before converting, so the serial is a whole number of days.
            return date.Date.ToOADate();
        }

        internal static bool IsLastDayOfFebruary(DateTime d)
        {
            return d.Month == 2 && d.Day == DateTime.DaysInMonth(d.Year, 2);
        }

        /// <summary>
        /// Days from start to end by the basis; the 30/360 bases count every month as 30 days.
        /// </summary>
        internal static double Days(DateTime start, DateTime end, int basis)
        {
            // The 30/360 bases rebuild the span from the year, month and day parts, with day
            // numbers capped at 30; the other bases count calendar days.
            if (basis == 0 || basis == 4)
            {
                int d1 = start.Day;
                int d2 = end.Day;
                if (basis == 0)
                {
                    // US method: a start on the last day of February counts as day 30, and an end
                    // on the last day of February counts as day 30 only when the start is also
                    // one.
                    if (IsLastDayOfFebruary(start) && IsLastDayOfFebruary(end))
                    {
                        d2 = 30;
                    }
                    if (IsLastDayOfFebruary(start))
                    {
                        d1 = 30;
                    }
                    // Runs after the February step, so a start on 28 or 29 February, now 30, lets
                    // an end on the 31st become 30: 2023-02-28 to 2023-03-31 gives 30 + (30 - 30)
                    // = 30 days.
                    if (d2 == 31 && d1 >= 30)
                    {
                        d2 = 30;
                    }
                    if (d1 == 31)
                    {
                        d1 = 30;
                    }
                }
                else
                {
                    // European method: any 31st is simply day 30, with no February rule.
                    d1 = Math.Min(d1, 30);
                    d2 = Math.Min(d2, 30);
                }
                // Example, basis 0 from 2023-01-31 to 2023-03-31: both days become 30, giving 2 *
                // 30 + 0 = 60.
                return (end.Year - start.Year) * 360 + (end.Month - start.Month) * 30 + (d2 - d1);
            }
            // Actual bases 1, 2 and 3 use the real elapsed days, which are fractional if either
            // date carries a time.
            return (end - start).TotalDays;
        }

        /// <summary>
        /// The fraction of a year between two dates by the basis (YEARFRAC).
        /// </summary>
        internal static double YearFraction(DateTime start, DateTime end, int basis)
        {
            // Swapping makes the result the same for either argument order and keeps it from going
            // negative.
            if (start > end)
            {
                DateTime t = start;
                start = end;
                end = t;
            }
            switch (basis)
            {
                case 1:
                    // Basis 1 uses one year length when the span stays in one calendar year or
                    // lasts at most a year from the start; longer spans are handled below.
                    if (start.Year == end.Year || start.AddYears(1) >= end)
                    {
                        // The year is 366 days when a 29 February falls within the span, otherwise
                        // 365. The && operators bind before ||, and each new DateTime(year, 2, 29)
                        // is built only after IsLeapYear has held, so no invalid date is made.
                        double yearDays = DateTime.IsLeapYear(start.Year) && start <= new DateTime(start.Year, 2, 29) || DateTime.IsLeapYear(end.Year) && end >= new DateTime(end.Year, 2, 29) && start.Year != end.Year ? 366 : 365;
                        if (start.Year == end.Year)
                        {
                            // Within one calendar year, that year's own length replaces the test
                            // above, so 2024-03-01 to 2024-12-31 divides by 366.
                            yearDays = DateTime.IsLeapYear(start.Year) ? 366 : 365;
                        }
                        return (end - start).TotalDays / yearDays;
                    }
                    // Longer spans divide by the mean length of every calendar year touched:
                    // 2023-01-01 to 2025-07-01 is 912 days over (365 + 366 + 365) / 3 = 365.33,
                    // about 2.496.
                    double total = 0;
                    for (int y = start.Year; y <= end.Year; y++)
                    {
                        total += DateTime.IsLeapYear(y) ? 366 : 365;
                    }
                    return (end - start).TotalDays / (total / (end.Year - start.Year + 1));
                case 2:
                    return (end - start).TotalDays / 360;
                case 3:
                    return (end - start).TotalDays / 365;
                default:
                    // Basis 0, basis 4 and any other value fall through to the 30/360 day count
                    // divided by 360.
                    return Days(start, end, basis) / 360;
            }
        }

        /// <summary>
        /// The number of days in a year by the basis, for the bond functions.
        /// </summary>
        internal static double YearDays(DateTime date, int basis)
        {
            // Basis 2 (actual/360) shares the 360 default with the 30/360 bases; basis 1 uses the
            // length of the date's own year.
            switch (basis)
            {
                case 1:
                    return DateTime.IsLeapYear(date.Year) ? 366 : 365;
                case 3:
                    return 365;
                default:
                    return 360;
            }
        }

        /// <summary>
        /// The coupon date on or before the settlement date, stepping back from maturity by whole
        /// coupon periods (months 12 / frequency), keeping maturity's end-of-month day.
        /// </summary>
        internal static DateTime PreviousCoupon(DateTime settlement, DateTime maturity, int frequency)
        {
            // Gives 12, 6 or 3 months for frequency 1, 2 or 4; callers must pass a non-zero
            // frequency, because integer division by zero throws.
            int months = 12 / frequency;
            int n = 0;
            DateTime date = maturity;
            // Each candidate is computed from maturity rather than from the previous step, so
            // clamped days don't drift. From 2024-08-30, six months back is 2024-02-29, a month
            // end; stepping on from there would reach 2023-08-31 instead of 2023-08-30. If
            // settlement is not before maturity, maturity itself is returned.
            while (date > settlement)
            {
                n++;
                date = AddMonths(maturity, -months * n);
            }
            return date;
        }

        internal static DateTime NextCoupon(DateTime settlement, DateTime maturity, int frequency)
        {
            // Finds the earliest schedule date after the previous coupon by walking back from
            // maturity again and keeping the last date still above it; when settlement is on or
            // after maturity, both results equal maturity.
            DateTime previous = PreviousCoupon(settlement, maturity, frequency);
            int months = 12 / frequency;
            int n = 0;
            DateTime date = maturity;
            while (date > previous)
            {
                n++;
                DateTime d = AddMonths(maturity, -months * n);
                if (d <= previous)
                {
                    break;
                }
                date = d;
            }
            return date;
        }

        internal static int CouponCount(DateTime settlement, DateTime maturity, int frequency)
        {
            int months = 12 / frequency;
            int n = 0;
            // Counts the schedule dates strictly after settlement, maturity included. With
            // maturity 2025-06-30, settlement 2024-08-01 and frequency 2, it counts 2025-06-30 and
            // 2024-12-31 (the month end is kept), then stops at 2024-06-30 and returns 2.
            while (AddMonths(maturity, -months * n) > settlement)
            {
                n++;
            }
            return n;
        }

        /// <summary>
        /// Adds months keeping the last day of the month when the date is one.
        /// </summary>
        internal static DateTime AddMonths(DateTime date, int months)
        {
            DateTime result = date.AddMonths(months);
            // DateTime.AddMonths clamps an overflowing day, so 2024-03-31 minus one month is
            // 2024-02-29. This step then moves a month-end source to the month end of the result,
            // so 2024-04-30 plus one month gives 2024-05-31, not 2024-05-30.
            if (date.Day == DateTime.DaysInMonth(date.Year, date.Month))
            {
                result = new DateTime(result.Year, result.Month, DateTime.DaysInMonth(result.Year, result.Month));
            }
            return result;
        }

        /// <summary>
        /// The days of the coupon period holding the settlement date, by the basis.
        /// </summary>
        internal static double CouponDays(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            if (basis == 1)
            {
                // Actual/actual uses the real length of the period around settlement, for example
                // 181 or 184 days for semiannual coupons.
                return (NextCoupon(settlement, maturity, frequency) - PreviousCoupon(settlement, maturity, frequency)).TotalDays;
            }
            // The other bases use a fixed period length: basis 0 with frequency 2 gives 360 / 2 =
            // 180.
            return (basis == 3 ? 365.0 : 360.0) / frequency;
        }

        /// <summary>
        /// Reads settlement, maturity, frequency (1, 2 or 4) and basis (0..4) for the COUP...
        /// functions; settlement must come before maturity.
        /// </summary>
        internal static CalcError TryCoupon(object[] args, int first, out DateTime settlement, out DateTime maturity, out int frequency, out int basis)
        {
            settlement = maturity = DateTime.MinValue;
            frequency = 1;
            basis = 0;
            // The ?? operator stops at the first error, so maturity is read only when settlement
            // is valid.
            CalcError error = TryDate(args[first], out settlement) ?? TryDate(args[first + 1], out maturity);
            if (error != null)
            {
                return error;
            }
            // v starts with the values left for absent arguments, so an absent basis, passed as
            // CalcMissingArgument.Value, leaves basis 0.
            double[] v = { 1, 0 };
            error = CalcHelper.GetNumbers(new object[] { args[first + 2], args.Length > first + 3 ? args[first + 3] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            // The casts truncate: a frequency of 2.9 becomes 2 and a basis of 3.7 becomes 3 before
            // validation.
            frequency = (int)v[0];
            basis = (int)v[1];
            // A settlement equal to maturity is rejected too, not only a later settlement.
            if (frequency != 1 && frequency != 2 && frequency != 4 || basis < 0 || basis > 4 || settlement >= maturity)
            {
                return CalcError.Number;
            }
            return null;
        }

        internal static CalcError TryBasis(object[] args, int index, out int basis)
        {
            basis = 0;
            // An absent basis gives 0 with no error.
            if (!CalcHelper.IsGiven(args, index))
            {
                return null;
            }
            double b;
            CalcError error = CalcHelper.TryNumber(args[index], out b);
            if (error != null)
            {
                return error;
            }
            // The value is truncated before the range check, so 4.9 passes as 4, and -0.5 becomes
            // 0 and passes too.
            basis = (int)b;
            return basis < 0 || basis > 4 ? CalcError.Number : null;
        }

        /// <summary>
        /// Working days (Monday to Friday, not among the holidays) from start to end, both counted.
        /// </summary>
        internal static CalcError GetHolidays(object[] args, int index, System.Collections.Generic.HashSet<DateTime> holidays)
        {
            // Adds each date found in args[index] to the caller's set; an absent argument adds
            // nothing and returns null.
            if (!CalcHelper.IsGiven(args, index))
            {
                return null;
            }
            foreach (object v in CalcHelper.Values(args[index]))
            {
                // The first error value ends the scan and is returned; dates read before it stay
                // in the set.
                if (v is CalcError)
                {
                    return (CalcError)v;
                }
                // Null entries are skipped without an error.
                if (v == null)
                {
                    continue;
                }
                DateTime d;
                // TryDate floors each serial so it matches the whole-day dates that IsWorkday
                // looks up; a value that is not a valid date returns its error.
                CalcError error = TryDate(v, out d);
                if (error != null)
                {
                    return error;
                }
                // HashSet.Add ignores duplicates, so listing a holiday twice counts it once.
                holidays.Add(d);
            }
            return null;
        }

        internal static bool IsWorkday(DateTime d, System.Collections.Generic.HashSet<DateTime> holidays)
        {
            // Saturday and Sunday are never workdays; any other date must also be absent from the
            // set, where it is matched by its exact DateTime value, time included.
            return d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && !holidays.Contains(d);
        }
    }
}
