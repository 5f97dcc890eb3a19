/*
 * PERMUT, taking exactly two arguments, both passed to CalcHelper.Number2 with a lambda that
 * computes n!/(n-k)!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of ordered arrangements of a number of items chosen from a set: PERMUT(4,2) is 12.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Permut")]
    public class PermutFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PERMUT";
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
            // Both arguments are truncated first, and n <= 0 gives #NUM!; e.g. PERMUT(4.9,2.3)
            // uses n=4, k=2, so exp(ln 24 - ln 2) = 12; the work is done in logarithms of Gamma,
            // and Round removes the fraction that Exp leaves.
            return CalcHelper.Number2(args[0], args[1], (n, k) => { n = Math.Truncate(n); k = Math.Truncate(k); return n <= 0 || k < 0 || k > n ? CalcError.Number : Math.Round(Math.Exp(StatHelper.GammaLn(n + 1) - StatHelper.GammaLn(n - k + 1))); });
        }
    }
}
