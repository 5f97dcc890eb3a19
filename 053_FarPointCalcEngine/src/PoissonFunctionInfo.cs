/*
 * Computes POISSON from an event count, a mean and a cumulative flag. The count is truncated to an
 * integer. The single-point probability is then evaluated in log space, or the cumulative one
 * comes from the regularized incomplete gamma function.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the Poisson probability of a number of events (or of at most that number) for a mean.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Poisson")]
    public class PoissonFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "POISSON";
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
            // The two slots hold the count and the mean; the flag is read separately as a boolean.
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            bool cumulative = false;
            error = CalcHelper.TryBool(args[2], out cumulative);
            if (error != null)
            {
                return error;
            }
            double k = Math.Truncate(v[0]), mean = v[1];
            if (k < 0 || mean < 0)
            {
                return CalcError.Number;
            }
            if (!cumulative)
            {
                // e^(k ln mean − mean − ln k!) equals mean^k e^−mean / k!, worked in logs so large
                // k does not overflow. Example: k 2 and mean 1 give e^(0 − 1 − ln 2) = e^−1 / 2 ≈
                // 0.1839.
                return Math.Exp(k * Math.Log(mean) - mean - StatHelper.GammaLn(k + 1));
            }
            // Uses the identity P(X ≤ k) = 1 − P(k+1, mean), where P is the lower regularized
            // incomplete gamma function.
            return 1 - StatHelper.GammaP(k + 1, mean);
        }
    }
}
