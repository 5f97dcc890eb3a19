/*
 * Evaluates GAMMADIST(x, alpha, beta, cumulative) by checking the three numbers and the flag. It
 * then returns either the cumulative value from StatHelper.GammaP or the density, computed
 * directly.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the gamma distribution (cumulative, or its density) for alpha and beta.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("GammaDist")]
    public class GammaDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "GAMMADIST";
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
            // There are three slots, so only x, alpha and beta are read as numbers; the fourth
            // argument is read separately as a boolean.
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
            // x may be 0, but alpha and beta must be strictly positive, else #NUM.
            if (v[0] < 0 || v[1] <= 0 || v[2] <= 0)
            {
                return CalcError.Number;
            }
            if (cumulative)
            {
                // x is scaled by beta before the call: x of 2 with beta of 4 passes 0.5.
                return StatHelper.GammaP(v[1], v[0] / v[2]);
            }
            // This is the density x^(alpha-1)·e^(-x/beta)/(Γ(alpha)·beta^alpha), built as a sum of
            // logs and exponentiated once so that large powers and Γ(alpha) do not overflow a
            // double.
            return Math.Exp((v[1] - 1) * Math.Log(v[0]) - v[0] / v[2] - StatHelper.GammaLn(v[1]) - v[1] * Math.Log(v[2]));
        }
    }
}
