/*
 * Extracts the minute from a serial date-time, applied per value through CalcHelper.Map.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the minute (0 to 59) of a time value.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Minute")]
    public class MinuteFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MINUTE";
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
                return 1;
            }
        }

        public override object Evaluate(object[] args)
        {
            // Each value must convert to a number and lie from 0 up to but not including 2958466,
            // else #NUM!; DateTime.FromOADate then turns it into a date, so 0.25 (6:00) gives 0.
            return CalcHelper.Map(args[0], v => { double d; CalcError error = CalcHelper.TryNumber(v, out d); if (error != null) { return error; } if (d < 0 || d >= 2958466) { return CalcError.Number; } DateTime t = DateTime.FromOADate(d); return (double)(t.Minute); });
        }
    }
}
