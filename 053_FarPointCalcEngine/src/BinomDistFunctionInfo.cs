/*
 * Evaluates BINOMDIST: three numbers and a logical flag are read, k and n are truncated and
 * checked along with p, then either one binomial term or the sum of terms 0 through k is returned,
 * with Probability computing each term.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the binomial probability of a number of successes in a number of trials (or of at most that number).
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("BinomDist")]
    public class BinomDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BINOMDIST";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 4;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 4;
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
            bool cumulative = false;
            error = CalcHelper.TryBool(args[3], out cumulative);
            if (error != null)
            {
                return error;
            }
            // k = 2.9 and n = 5.7 become 2 and 5; k above n or p outside 0..1 gives #NUM!.
            double k = Math.Truncate(v[0]), n = Math.Truncate(v[1]), p = v[2];
            if (k < 0 || k > n || p < 0 || p > 1)
            {
                return CalcError.Number;
            }
            if (!cumulative)
            {
                return Probability(k, n, p);
            }
            double sum = 0;
            for (int i = 0; i <= k; i++)
            {
                sum += Probability(i, n, p);
            }
            // Rounding in the summed terms can push the total slightly past 1, so it is capped
            // there.
            return Math.Min(sum, 1.0);
        }

        internal static double Probability(double k, double n, double p)
        {
            // p of 0 or 1 is handled first because Math.Log(0) is negative infinity, and 0 times
            // that is NaN in the general formula.
            if (p == 0)
            {
                return k == 0 ? 1 : 0;
            }
            if (p == 1)
            {
                return k == n ? 1 : 0;
            }
            // Computes C(n, k) p^k (1 - p)^(n - k) from logarithms: k = 2, n = 4, p = 0.5 gives 6
            // × 0.25 × 0.25 = 0.375.
            return Math.Exp(StatHelper.GammaLn(n + 1) - StatHelper.GammaLn(k + 1) - StatHelper.GammaLn(n - k + 1) + k * Math.Log(p) + (n - k) * Math.Log(1 - p));
        }
    }
}
