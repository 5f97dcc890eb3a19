/*
 * Implements WORKDAY: reads a start date, a day count and optional holidays, then steps one
 * calendar day at a time in the direction of the count. The count left goes down only on days that
 * DateHelper.IsWorkday accepts against the holiday set, and the landing date is returned as a
 * serial number.
 */
using System;
using System.Collections.Generic;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the date a number of working days (Monday to Friday, less holidays) before or after a start date.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Workday")]
    public class WorkdayFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "WORKDAY";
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
            DateTime date;
            double days = 0;
            HashSet<DateTime> holidays = new HashSet<DateTime>();
            // The ?? chain stops at the first CalcError, so later arguments are not read once one
            // fails. GetHolidays fills the set from the third argument.
            CalcError error = DateHelper.TryDate(args[0], out date) ?? CalcHelper.TryNumber(args[1], out days) ?? DateHelper.GetHolidays(args, 2, holidays);
            if (error != null)
            {
                return error;
            }
            // A negative count walks backward through the calendar.
            int step = days < 0 ? -1 : 1;
            // The fraction is dropped toward zero, so -2.7 gives step -1 with 2 days left. A count
            // of 0 returns the start date unchanged, even when it is not a workday.
            int left = (int)Math.Abs(Math.Truncate(days));
            try
            {
                while (left > 0)
                {
                    // The start date itself is never counted; the first candidate is the next day
                    // in the direction of travel.
                    date = date.AddDays(step);
                    if (DateHelper.IsWorkday(date, holidays))
                    {
                        left--;
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Stepping outside DateTime's range makes AddDays throw, and that is reported as
                // CalcError.Number.
                return CalcError.Number;
            }
            return DateHelper.Serial(date);
        }
    }
}
