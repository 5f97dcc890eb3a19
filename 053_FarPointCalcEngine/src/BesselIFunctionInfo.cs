/*
 * Evaluates BESSELI through Number2, which reads x and n as numbers element by element when either
 * is an array, passes argument errors through, and turns a NaN or infinite result into #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the modified Bessel function In(x).
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("BesselI")]
    public class BesselIFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BESSELI";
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
            // n is truncated toward zero, so 2.7 gives order 2, and -0.5 gives -0, which passes
            // the n < 0 test.
            return CalcHelper.Number2(args[0], args[1], (x, n) => { n = Math.Truncate(n); return n < 0 ? CalcError.Number : StatHelper.BesselI(x, (int)n); });
        }
    }
}
