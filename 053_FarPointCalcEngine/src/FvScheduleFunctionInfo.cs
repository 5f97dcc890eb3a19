/*
 * Computes FVSCHEDULE by converting the principal, then multiplying it by one plus each rate taken
 * from the second argument. It stops at the first error value or the first rate that does not
 * convert.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the future value of a principal after a series of compound interest rates.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("FvSchedule")]
    public class FvScheduleFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FVSCHEDULE";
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
                return 2;
            }
        }

        public override object Evaluate(object[] args)
        {
            double principal;
            CalcError error = CalcHelper.TryNumber(args[0], out principal);
            if (error != null)
            {
                return error;
            }
            // An empty schedule returns the principal unchanged.
            foreach (object v in CalcHelper.Values(args[1]))
            {
                if (v is CalcError)
                {
                    // An error already inside the schedule is returned as it stands, before any
                    // conversion is tried.
                    return v;
                }
                double rate;
                error = CalcHelper.TryNumber(v, out rate);
                if (error != null)
                {
                    return error;
                }
                // Rates compound in order: 100 with rates 0.1 and 0.2 gives 100 × 1.1 × 1.2 = 132.
                principal *= 1 + rate;
            }
            return principal;
        }
    }
}
