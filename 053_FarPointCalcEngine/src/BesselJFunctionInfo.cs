/*
 * Evaluates BESSELJ through Number2, which pairs array operands element by element, returns an
 * argument's error or #VALUE! for non-numeric text, and maps NaN or infinity to #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the Bessel function Jn(x).
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("BesselJ")]
    public class BesselJFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BESSELJ";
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
            // Only the order is checked, so any x, negative included, goes to StatHelper.BesselJ;
            // an order of 3.9 becomes 3, and -1 gives #NUM!.
            return CalcHelper.Number2(args[0], args[1], (x, n) => { n = Math.Truncate(n); return n < 0 ? CalcError.Number : StatHelper.BesselJ(x, (int)n); });
        }
    }
}
