/*
 * Counts working days between two dates by walking every day in the range and asking
 * DateHelper.IsWorkday about it with the holiday set. When the end precedes the start, the dates
 * are swapped and the count is negated.
 */
using System;
using System.Collections.Generic;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of working days (Monday to Friday, less holidays) between two dates, both counted.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("NetWorkdays")]
    public class NetWorkdaysFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NETWORKDAYS";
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
            // end gets an initial value because the ?? chain may skip its TryDate call, and C#
            // requires it to be definitely assigned.
            DateTime start, end = DateTime.MinValue;
            HashSet<DateTime> holidays = new HashSet<DateTime>();
            // Errors stop the chain in order: start date, end date, then holidays read from
            // argument index 2.
            CalcError error = DateHelper.TryDate(args[0], out start) ?? DateHelper.TryDate(args[1], out end) ?? DateHelper.GetHolidays(args, 2, holidays);
            if (error != null)
            {
                return error;
            }
            int sign = 1;
            // Reversed dates are swapped so the loop always runs forward and the sign is flipped;
            // with no holidays, a Friday to the Monday before it gives -5.
            if (start > end)
            {
                DateTime t = start;
                start = end;
                end = t;
                sign = -1;
            }
            int count = 0;
            // Both ends are included, and each day is tested singly, so the work grows with the
            // span in days.
            for (DateTime d = start; d <= end; d = d.AddDays(1))
            {
                if (DateHelper.IsWorkday(d, holidays))
                {
                    count++;
                }
            }
            return (double)(sign * count);
        }
    }
}
