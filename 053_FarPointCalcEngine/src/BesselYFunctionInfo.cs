/*
 * Evaluates BESSELY through Number2: array operands are combined pairwise, argument errors come
 * back unchanged, and a NaN or infinite result becomes #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the Bessel function Yn(x) (Weber) for positive x.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("BesselY")]
    public class BesselYFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BESSELY";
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
            // x must be above zero and the truncated order at least zero; x = 0.5, n = 2.4
            // computes Y2(0.5), while x = 0 gives #NUM!.
            return CalcHelper.Number2(args[0], args[1], (x, n) => { n = Math.Truncate(n); return x <= 0 || n < 0 ? CalcError.Number : StatHelper.BesselY(x, (int)n); });
        }
    }
}
