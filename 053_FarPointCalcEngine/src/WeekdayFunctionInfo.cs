/*
 * Implements WEEKDAY: the first argument is turned into a date, an optional return type is read (1
 * when absent), and DayOfWeek is renumbered into the chosen scheme. DayOfWeek counts Sunday as 0
 * through Saturday as 6.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the day of the week: return_type 1 counts Sunday as 1, 2 Monday as 1, 3 Monday as 0.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Weekday")]
    public class WeekdayFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "WEEKDAY";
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
            double type = 1;
            CalcError error = DateHelper.TryDate(args[0], out date);
            // The type is read only when the date converted, so the date's error takes precedence.
            if (error == null && CalcHelper.IsGiven(args, 1))
            {
                error = CalcHelper.TryNumber(args[1], out type);
            }
            if (error != null)
            {
                return error;
            }
            int day = (int)date.DayOfWeek;
            // The type is cast to int, which truncates, so 2.7 acts as 2; after truncation only 1,
            // 2 and 3 are recognised.
            switch ((int)type)
            {
                case 1:
                    // Type 1 shifts every day up by one: Sunday 0 becomes 1 and Saturday 6 becomes
                    // 7.
                    return (double)(day + 1);
                case 2:
                    // In type 2, Monday 1 stays 1 and Sunday moves from 0 to 7.
                    return (double)(day == 0 ? 7 : day);
                case 3:
                    // In type 3, Monday becomes 0 and Sunday 6; for example, Wednesday 3 gives 2.
                    return (double)(day == 0 ? 6 : day - 1);
                default:
                    // Any other type, including 0 or a negative value after truncation, gives
                    // CalcError.Number.
                    return CalcError.Number;
            }
        }
    }
}
