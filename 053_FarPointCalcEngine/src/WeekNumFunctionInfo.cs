/*
 * Implements WEEKNUM: the first argument is turned into a date, an optional return type is read (1
 * by default, 2 for Monday starts), and weeks are counted from January 1. Week 1 runs from January
 * 1 up to the day before the first week-start day.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the week of the year of a date; weeks start on Sunday (return_type 1) or Monday (2).
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("WeekNum")]
    public class WeekNumFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "WEEKNUM";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            DateTime date;
            // 1 stays the type when the second argument is not given.
            double type = 1;
            CalcError error = DateHelper.TryDate(args[0], out date);
            // The type is read only after the date converts, so a date error is the one returned.
            if (error == null && CalcHelper.IsGiven(args, 1))
            {
                error = CalcHelper.TryNumber(args[1], out type);
            }
            if (error != null)
            {
                return error;
            }
            // Only exactly 1 or 2 is accepted, so a fractional type such as 1.5 also gives
            // CalcError.Number.
            if (type != 1 && type != 2)
            {
                return CalcError.Number;
            }
            DateTime first = new DateTime(date.Year, 1, 1);
            // offset is how many days of week 1 fall before January 1. DayOfWeek counts Sunday as
            // 0, and type 2 shifts this by one so that Monday counts as 0.
            int offset = ((int)first.DayOfWeek - (type == 2 ? 1 : 0) + 7) % 7;
            // Example: if January 1 falls on a Wednesday (DayOfWeek 3), type 1 gives offset 3.
            // Saturday January 4 then gives (3 + 3) / 7 + 1 = 1, and Sunday January 5 gives (4 +
            // 3) / 7 + 1 = 2.
            return (double)((date.DayOfYear - 1 + offset) / 7 + 1);
        }
    }
}
