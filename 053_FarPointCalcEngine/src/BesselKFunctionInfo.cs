/*
 * Evaluates BESSELK element by element through Number2, which also forwards argument errors and
 * turns a NaN or infinite result into #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the modified Bessel function Kn(x) for positive x.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("BesselK")]
    public class BesselKFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BESSELK";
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
            // Both checks run after n is truncated: x = 0 or x = -2 gives #NUM!, as does n = -1,
            // while n = 1.8 computes K1(x).
            return CalcHelper.Number2(args[0], args[1], (x, n) => { n = Math.Truncate(n); return x <= 0 || n < 0 ? CalcError.Number : StatHelper.BesselK(x, (int)n); });
        }
    }
}
