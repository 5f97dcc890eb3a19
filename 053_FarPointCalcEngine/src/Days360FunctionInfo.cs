/*
 * Reads two dates and an optional method flag, then counts days as whole 30-day months plus a day
 * difference, adjusting the 31st and, for the US method, a start on the last day of February.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the days between two dates on a 360-day year (twelve 30-day months), US or European method.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Days360")]
    public class Days360FunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DAYS360";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            // end is initialised because the ?? below skips the second TryDate when the first one
            // fails.
            DateTime start, end = DateTime.MinValue;
            bool european = false;
            CalcError error = DateHelper.TryDate(args[0], out start) ?? DateHelper.TryDate(args[1], out end);
            // The third argument is read as a boolean only when it is given; TRUE selects the
            // European method.
            if (error == null && CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryBool(args[2], out european);
            }
            if (error != null)
            {
                return error;
            }
            int d1 = start.Day;
            int d2 = end.Day;
            if (european)
            {
                d1 = Math.Min(d1, 30);
                d2 = Math.Min(d2, 30);
            }
            else
            {
                // US method: d1 is adjusted first because the end-day rule below tests the
                // adjusted value; 2023-02-28 to 2023-03-31 becomes day 30 to day 30, giving 30.
                if (d1 == 31 || DateHelper.IsLastDayOfFebruary(start))
                {
                    d1 = 30;
                }
                // An end on the 31st stays 31 when the start is before day 30: 2023-01-15 to
                // 2023-03-31 gives 60 + 16 = 76.
                if (d2 == 31 && d1 == 30)
                {
                    d2 = 30;
                }
            }
            // A start after the end gives a negative count, because the dates are not swapped.
            return (double)((end.Year - start.Year) * 360 + (end.Month - start.Month) * 30 + d2 - d1);
        }
    }
}
