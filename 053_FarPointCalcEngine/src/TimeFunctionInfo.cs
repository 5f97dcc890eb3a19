/*
 * Works out TIME: the hour, minute and second are each truncated and summed into seconds. It
 * rejects negative totals, wraps whole days away and returns the rest as a fraction of a day.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the fraction of a day for an hour, minute and second: TIME(12,0,0) is 0.5.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("Time")]
    public class TimeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TIME";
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
            double[] v = { 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // One part may be negative if the others make up for it. Example: TIME(1, -30, 0) is
            // 3600 - 1800 = 1800 seconds.
            double seconds = Math.Truncate(v[0]) * 3600 + Math.Truncate(v[1]) * 60 + Math.Truncate(v[2]);
            if (seconds < 0)
            {
                return CalcError.Number;
            }
            // The modulo drops whole days. Example: TIME(25, 30, 0) is 91800 s, which leaves 5400
            // s, or 0.0625.
            return (seconds % 86400) / 86400.0;
        }
    }
}
