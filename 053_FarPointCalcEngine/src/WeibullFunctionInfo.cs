/*
 * Implements WEIBULL with four required arguments: x, shape and scale are read as numbers and a
 * logical flag is read as cumulative. The function returns either the cumulative distribution or
 * the density.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the Weibull distribution (cumulative, or its density).
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Weibull")]
    public class WeibullFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "WEIBULL";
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
            // v receives x, shape (alpha) and scale (beta) in argument order.
            double[] v = { 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            bool cumulative = false;
            // The cumulative flag is read only after the three numbers have converted.
            error = CalcHelper.TryBool(args[3], out cumulative);
            if (error != null)
            {
                return error;
            }
            // x may be 0, but shape and scale must be positive; any violation gives
            // CalcError.Number.
            if (v[0] < 0 || v[1] <= 0 || v[2] <= 0)
            {
                return CalcError.Number;
            }
            // t = (x / beta)^alpha is shared by both branches. For example, x 2, alpha 2 and beta
            // 1 give t = 4 and a cumulative value of 1 - e^-4 ≈ 0.982.
            double t = Math.Pow(v[0] / v[2], v[1]);
            // The density is alpha / beta^alpha · x^(alpha-1) · e^-t.
            return cumulative ? 1 - Math.Exp(-t) : v[1] / Math.Pow(v[2], v[1]) * Math.Pow(v[0], v[1] - 1) * Math.Exp(-t);
        }
    }
}
