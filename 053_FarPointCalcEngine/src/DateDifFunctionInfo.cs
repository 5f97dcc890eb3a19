/*
 * Reads two dates and a unit text, then derives every unit from one count of whole months between
 * the dates. Y and YM split that count into years and leftover months. MD and YD measure days from
 * the date reached by adding those months or years to the start.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the whole years ("Y"), months ("M") or days ("D") between two dates, or the months ("YM") or days ("MD", "YD") left over.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("DateDif")]
    public class DateDifFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DATEDIF";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override object Evaluate(object[] args)
        {
            // end is preset because the ?? chain can skip the call that assigns it.
            DateTime start, end = DateTime.MinValue;
            string unit = null;
            // The chain stops at the first argument that fails, and that argument's error is
            // returned.
            CalcError error = DateHelper.TryDate(args[0], out start) ?? DateHelper.TryDate(args[1], out end) ?? CalcHelper.TryText(args[2], out unit);
            if (error != null)
            {
                return error;
            }
            if (start > end)
            {
                // A start date after the end date gives #NUM!.
                return CalcError.Number;
            }
            // Counts calendar months, less one when the end day is before the start day: 15 Mar
            // 2020 to 14 Mar 2023 gives 36 - 1 = 35, so Y is 2 and YM is 11.
            int months = (end.Year - start.Year) * 12 + end.Month - start.Month - (end.Day < start.Day ? 1 : 0);
            // The unit is matched without regard to case; an unknown unit gives #NUM!.
            switch (unit.ToUpperInvariant())
            {
                case "Y":
                    return (double)(months / 12);
                case "M":
                    return (double)months;
                case "D":
                    return (end - start).TotalDays;
                case "YM":
                    return (double)(months % 12);
                case "MD":
                    // Days after the last whole-month point: 15 Jan 2021 to 10 Mar 2021 gives 1
                    // month, so the count runs from 15 Feb and gives 23.
                    return (end - start.AddMonths(months)).TotalDays;
                case "YD":
                    // The last whole-year anniversary on or before end; YD counts the days from
                    // it.
                    DateTime anniversary = start.AddYears(months / 12);
                    return (end - anniversary).TotalDays;
                default:
                    return CalcError.Number;
            }
        }
    }
}
