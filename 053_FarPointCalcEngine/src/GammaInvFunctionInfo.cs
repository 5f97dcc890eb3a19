/*
 * Evaluates GAMMAINV(p, alpha, beta) by numerically inverting the same cumulative expression
 * GAMMADIST uses, after range checks.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse of the cumulative gamma distribution.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("GammaInv")]
    public class GammaInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "GAMMAINV";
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
            // p must lie in [0, 1) because the cumulative value reaches 1 only in the limit, so p
            // = 1 has no finite answer.
            if (v[0] < 0 || v[0] >= 1 || v[1] <= 0 || v[2] <= 0)
            {
                return CalcError.Number;
            }
            if (v[0] == 0)
            {
                // p = 0 is answered directly, since the cumulative value is 0 at x = 0.
                return 0.0;
            }
            // Asks StatHelper.Inverse for the x whose GammaP(alpha, x/beta) equals p, with bounds
            // 0 and the larger of 1 and the mean alpha·beta. For example, alpha 2 and beta 3 give
            // 6, while alpha 0.2 and beta 2 give 1.
            return CalcHelper.Result(StatHelper.Inverse(x => StatHelper.GammaP(v[1], x / v[2]), v[0], 0, Math.Max(1.0, v[1] * v[2])));
        }
    }
}
