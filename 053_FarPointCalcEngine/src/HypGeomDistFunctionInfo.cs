/*
 * Returns the probability of exactly k successes in a sample of n drawn without replacement from N
 * items, of which K are successes. All four are read as numbers through CalcHelper.GetNumbers into
 * a fixed array.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the hypergeometric probability of a number of successes in a sample drawn from a population.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("HypGeomDist")]
    public class HypGeomDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "HYPGEOMDIST";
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
            double[] v = { 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Each count is truncated, so 2.9 counts as 2. The checks then reject counts that
            // cannot occur together, such as more sample successes than the sample size or a
            // sample larger than the population.
            double k = Math.Truncate(v[0]), n = Math.Truncate(v[1]), K = Math.Truncate(v[2]), N = Math.Truncate(v[3]);
            if (k < 0 || k > n || k > K || n > N || K > N || n - k > N - K)
            {
                return CalcError.Number;
            }
            return StatHelper.Combin(K, k) * StatHelper.Combin(N - K, n - k) / StatHelper.Combin(N, n);
        }
    }
}
